/*
 * Text component that builds its own mesh so that, when the same instance's new text starts with
 * its previous text, only the new glyph quads are generated and appended to the earlier geometry.
 * DoMeshGeneration sets the order: OnPopulateMesh fills a shared static VertexHelper (or a second
 * static helper in append mode), mesh modifiers run on the active helper, AddVertexAppendable
 * merges the appended quads and records state, and the result is filled into the renderer mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/DaText", 10)]
public class DaText : Text
{
    [System.NonSerialized]
    static readonly VertexHelper s_VertexHelper = new VertexHelper();

    [System.NonSerialized]
    static readonly List<Component> s_tempComponents = new List<Component>();

    [System.NonSerialized]
    static readonly VertexHelper s_VertexHelperAppend = new VertexHelper();
    [System.NonSerialized]
    static readonly List<UIVertex> s_tempOutputAppend = new List<UIVertex>();
    /// <summary>
    /// Last instance that built a mesh, with its text and generator vertex count; s_VertexHelper
    /// still holds that instance's geometry, so appending is only valid for the same instance.
    /// </summary>
    [System.NonSerialized]
    static DaText s_prevDaText    = null;
    [System.NonSerialized]
    static string s_textOld       = null;
    [System.NonSerialized]
    static int    s_isPrevVertCount;

    [System.NonSerialized]
    bool m_isAppendable   = false;
    [System.NonSerialized]
	bool m_isAppendOnce   = false;

    readonly UIVertex[] m_TempVerts = new UIVertex[4];

    /// <summary>
    /// Sets the text and arms append mode for the next mesh build only; CheckAppendable clears the
    /// flag whether or not appending applies.
    /// </summary>
    public void TextAppendable(string t)
    {
        text = t;
        m_isAppendOnce = true;
    }

    /// <summary>
    /// 설정된 값에 대한 Modifier
    /// </summary>
    VertexHelper VertHelperForModifier
    {
        get { return m_isAppendable ? s_VertexHelperAppend : s_VertexHelper;}
    }

    /// <summary>
    /// List capacity 초기화
    /// </summary>
    protected override void OnDisable()
    {
        if (s_tempOutputAppend.Capacity > 0)
            s_tempOutputAppend.TrimExcess();

        base.OnDisable();
    }	

    /// <summary>
    /// Appending needs the same instance as the last build, non-empty old text and new text that
    /// begins with it, e.g. "Hel" then "Hello". The start index resumes at the previous vertex
    /// count minus 4, where the previous loop stopped, and the append helper replaces toFill so
    /// s_VertexHelper keeps the earlier quads.
    /// </summary>
    void CheckAppendable(ref int startIndex, ref VertexHelper toFill)
	{
        m_isAppendable = false;

        if (m_isAppendOnce == false)
            return;

        m_isAppendOnce = false;

        if (s_prevDaText != this || string.IsNullOrEmpty(s_textOld) || text.StartsWith(s_textOld) == false)
            return;

        m_isAppendable = true;
        startIndex     = s_isPrevVertCount - 4;

        toFill = s_VertexHelperAppend;
	}

    void AddVertexAppendable()
    {
        if (m_isAppendable)
        {
            s_tempOutputAppend.Clear();

            s_VertexHelperAppend.GetUIVertexStream(s_tempOutputAppend);

            // GetUIVertexStream yields six vertices per quad as triangles (0,1,2) and (2,3,0), so
            // entries 0, 1, 2 and 4 of each group of six rebuild the four corners.
            int quadCount = s_tempOutputAppend.Count / 6;

            for (int quadIndex = 0; quadIndex < quadCount; ++quadIndex)
            {
                m_TempVerts[0] = s_tempOutputAppend[(quadIndex * 6) + 0];
                m_TempVerts[1] = s_tempOutputAppend[(quadIndex * 6) + 1];
                m_TempVerts[2] = s_tempOutputAppend[(quadIndex * 6) + 2];
                m_TempVerts[3] = s_tempOutputAppend[(quadIndex * 6) + 4]; // + 3 is quaded by 5

                s_VertexHelper.AddUIVertexQuad(m_TempVerts);
            }
        }

        s_prevDaText   = this;
        s_textOld      = text;
        s_isPrevVertCount = cachedTextGenerator.verts.Count;
		m_isAppendable = false;
    }

    protected override void UpdateGeometry()
    {
        if (font != null)
            DoMeshGeneration();
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        if (font == null)
            return;

        m_DisableFontTextureRebuiltCallback = true;

        var size                    = rectTransform.rect.size;
        TextGenerationSettings from = GetGenerationSettings(size);

        cachedTextGenerator.Populate(text, from);

        Rect rect        = rectTransform.rect;
        Vector2 textAnchorPivot = GetTextAnchorPivot(alignment);
        Vector2 vector2         = Vector2.zero;
        vector2.x = ((textAnchorPivot.x == 1.0) ? rect.xMax : rect.xMin);
        vector2.y = ((textAnchorPivot.y == 0.0) ? rect.yMin : rect.yMax);

        // Offset that snaps the anchor corner to the pixel grid; it is added to positions only
        // when non-zero.
        Vector2 vector3 = PixelAdjustPoint(vector2) - vector2;
        IList<UIVertex> verts = cachedTextGenerator.verts;
        float num2            = 1f / pixelsPerUnit;
        int startIndex        = 0;

        // Must run before Clear, because in append mode it swaps toFill to the append helper and
        // leaves the earlier quads in s_VertexHelper.
        CheckAppendable(ref startIndex, ref toFill);
        toFill.Clear();

        if (vector3 != Vector2.zero)
        {
            // The loop stops four vertices before the end; i & 3 picks the corner slot, so a quad
            // is pushed each time slot 3 is filled, with positions scaled by 1 / pixelsPerUnit.
            for (int i = startIndex; i < (verts.Count - 4); ++i)
            {
                int num3 = i & 3;

                m_TempVerts[num3]           = verts[i];
                m_TempVerts[num3].position *= num2;
                m_TempVerts[num3].position.x += vector3.x;
                m_TempVerts[num3].position.y += vector3.y;

                if (num3 == 3)
                    toFill.AddUIVertexQuad(m_TempVerts);
            }
        }
        else
        {
            for (int j = startIndex; j < (verts.Count - 4); ++j)
            {
                int index = j & 3;

                m_TempVerts[index]           = verts[j];
                m_TempVerts[index].position *= num2;

                if (index == 3)
                    toFill.AddUIVertexQuad(m_TempVerts);
            }
        }

        m_DisableFontTextureRebuiltCallback = false;
    }


    void DoMeshGeneration()
    {
        s_tempComponents.Clear();

        // A negative width or height skips generation and empties the shared helper.
        if (rectTransform != null && rectTransform.rect.width >= 0.0 && rectTransform.rect.height >= 0.0)
            OnPopulateMesh(s_VertexHelper);
        else
            s_VertexHelper.Clear();

        GetComponents(typeof(IMeshModifier), s_tempComponents);

        // In append mode the modifiers see only the new quads in the append helper, before they
        // are merged.
        for (int i = 0; i < s_tempComponents.Count; ++i)
            ((IMeshModifier)s_tempComponents[i]).ModifyMesh(VertHelperForModifier);

        string errorString = string.Format("DaText[{6}] a({0}) t({1}), h({2},{3}), ha({4},{5})", m_isAppendable, text.Length, s_VertexHelper.currentVertCount, s_VertexHelper.currentIndexCount
                                                                                                                , s_VertexHelperAppend.currentVertCount, s_VertexHelperAppend.currentIndexCount, name);
        ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, errorString);
        AddVertexAppendable();

        s_VertexHelper.FillMesh(workerMesh);
        canvasRenderer.SetMesh(workerMesh);
        ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient);
    }
}
