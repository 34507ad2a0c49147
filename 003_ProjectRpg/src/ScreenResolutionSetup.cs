/*
 * Picks a fullscreen resolution on Android builds. It matches the screen's landscape aspect ratio
 * to the nearest of five preset ratios, then picks the preset width closest to the screen's width.
 * Initialize fills the static preset table and then applies the choice.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectRpg;

public class ScreenResolutionSetup : Singleton<ScreenResolutionSetup> {

    enum TTAspectType
    {
        Aspect3By2 = 0,
        Aspect4By3,
        Aspect5By3,
        Aspect16By9,
        Aspect16By10,
        _Count,
    }

    /// <summary>
    /// Entries follow the order of TTAspectType, because the index of the closest entry is cast
    /// straight to that enum.
    /// </summary>
    static readonly float[] TTAspects = new float[]
    {
        1.5f,
        1.3333f,
        1.6666f,
        1.7777f,
        1.6f,
    };

    /// <summary>
    /// The table is static and filled with Dictionary.Add, so Initialize may run only once per
    /// process; a second call throws on the duplicate keys.
    /// </summary>
    static readonly Dictionary<TTAspectType, List<Vector2>> m_resolutionsByAspects = new Dictionary<TTAspectType, List<Vector2>>();

    /// <summary>
    /// Used only if the chosen aspect has no preset sizes.
    /// </summary>
    static readonly Vector2 m_defaultResolution = new Vector2(800, 480);

    int m_curResolutionIdx;
    string[] m_guiResolutionNames;
    List<Vector2> m_resolutions = new List<Vector2>();

    Rect m_guiRectChangeResolutionBtn = new Rect(450, 20, 150, 25);
    Rect m_guiRectResolutionGrid = new Rect(450, 50, 150, 100);
    
	bool m_guiOpenChangeResolution = false;

    public void Initialize()
    {
        //3 : 2
        List<Vector2> aspect3_2 = new List<Vector2>()
        {
            new Vector2(800, 533),
            new Vector2(960, 640),
        };

        //4:3
        List<Vector2> aspect4_3 = new List<Vector2>()
        {
            new Vector2(800, 600),
            new Vector2(960, 720),
            new Vector2(1024, 768),
        };

        //5:3
        List<Vector2> aspect5_3 = new List<Vector2>()
        {
            new Vector2(800, 480),
            new Vector2(960, 576),
        };

        //16:9
        List<Vector2> aspect16_9 = new List<Vector2>()
        {
            new Vector2(800, 450),
            new Vector2(960, 540),
            new Vector2(1136, 640),
            new Vector2(1280, 720),
        };

        //16:10
        List<Vector2> aspect16_10 = new List<Vector2>()
        {
            new Vector2(800, 500),
            new Vector2(960, 600),
            new Vector2(1280, 800),
        };

        m_resolutionsByAspects.Add(TTAspectType.Aspect3By2, aspect3_2);
        m_resolutionsByAspects.Add(TTAspectType.Aspect4By3, aspect4_3);
        m_resolutionsByAspects.Add(TTAspectType.Aspect5By3, aspect5_3);
        m_resolutionsByAspects.Add(TTAspectType.Aspect16By9, aspect16_9);
        m_resolutionsByAspects.Add(TTAspectType.Aspect16By10, aspect16_10);

        ResolutionSetup();
    }

	private void ResolutionSetup()
	{
		//에디터는 패스..
		if(Application.isEditor)
			return;

		//안드로이드 디바이스만 해상도 조절
		if (Application.platform != RuntimePlatform.Android)
			return;

		float width;
        float height;

        // Both orientations are normalised to landscape, so a 1080x1920 portrait screen is treated
        // as 1920x1080.
        if (Screen.width > Screen.height)
        {
            width = Screen.width;
            height = Screen.height;
        }
        else
        {
            height = Screen.width;
            width = Screen.height;
        }

        //가장 비율과 가까운 aspectRatio 찾기 
        float aspect = width / height;
        int aspectIdx = 0;
        float gap = float.MaxValue;
        
        for (int i = 0; i < TTAspects.Length; ++i)
        {
            float aspectDiv = Mathf.Abs(TTAspects[i] - aspect);

            if (aspectDiv < gap)
            {
                gap = aspectDiv;
                aspectIdx = i;
            }
        }

        m_resolutionsByAspects.TryGetValue((TTAspectType)(aspectIdx), out m_resolutions);

        //width는 가장 가까운 값 사용.
        if (m_resolutions.Count > 0)
        {
            m_guiResolutionNames = new string[m_resolutions.Count];
            m_curResolutionIdx = 0;
            gap = float.MaxValue;
            for (int i = 0; i < m_resolutions.Count; i++)
            {
                // For 2560 the 16:9 widths 800, 960, 1136 and 1280 leave 1280 nearest, so the
                // result is 1280x720. The name list is filled for every preset during the same
                // pass.
                float val = Mathf.Abs(width - m_resolutions[i].x);
                if (val < gap)
                {
                    gap = val;
                    m_curResolutionIdx = i;
                }
                m_guiResolutionNames[i] = string.Format("{0} x {1}", m_resolutions[i].x, m_resolutions[i].y);
            }

            Screen.SetResolution((int)m_resolutions[m_curResolutionIdx].x, (int)(m_resolutions[m_curResolutionIdx].y), true);
        }
        else
        {
            Screen.SetResolution((int)m_defaultResolution.x, (int)m_defaultResolution.y, true);
        }
	}
}
