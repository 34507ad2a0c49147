using System;
using UnityEngine;

/// <summary>
/// A saved RectTransform layout, set up in the editor. Deserialize lays a transform out that way.
/// </summary>
[Serializable]
public class RectTransformSerializer
{
    [SerializeField] private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
    [SerializeField] private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
    [SerializeField] private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
    [SerializeField] private Vector2 m_anchoredPosition = Vector2.zero;
    [SerializeField] private Vector2 m_sizeDelta = new Vector2(100f, 100f);
    [SerializeField] private Vector3 m_localScale = Vector3.one;
    [SerializeField] private Quaternion m_localRotation = Quaternion.identity;

    /// <summary>
    /// Anchors and pivot go first, so the position and size are read against the new anchors.
    /// </summary>
    public void Deserialize(RectTransform rectTransform)
    {
        if (rectTransform == null)
        {
            return;
        }

        rectTransform.anchorMin = m_anchorMin;
        rectTransform.anchorMax = m_anchorMax;
        rectTransform.pivot = m_pivot;
        rectTransform.anchoredPosition = m_anchoredPosition;
        rectTransform.sizeDelta = m_sizeDelta;
        rectTransform.localScale = m_localScale;
        rectTransform.localRotation = m_localRotation;
    }
}
