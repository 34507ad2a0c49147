/*
 * A camera image effect. While enabled, it copies each rendered frame into the RenderTexture given
 * to EnableCopy, and it can also pass the frame on to the normal destination. EnableCopy and
 * DisableCopy switch the component on and off, and Reset starts it disabled.
 */
using UnityEngine;

/// <summary>
/// 任意のレンダーにカメラ描画を転送する。
/// カメラ に追加し、extureをセットし、enableextureをtrue falseをセットすることで、
/// yに設定したアクティブなカメラの描画を任意のRenderTextureに転送する。
/// 深度の情報は転送中は破棄されます。
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class RenderTextureCopy : MonoBehaviour
{
    private RenderTexture m_copyRenderTexture;
    private bool m_isRenderDefault;

    public void Reset()
    {
        // Reset runs when the component is added in the editor, so it starts off until EnableCopy
        // is called.
        enabled = false;
    }

    //! 描画完了コールバック
    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // 転送先に描画コピー
        if (m_copyRenderTexture)
        {
            Graphics.Blit(source, m_copyRenderTexture);
        }
        else
        {
            // With no target set, the component switches itself off; the code after this still
            // runs for this frame.
            enabled = false;
            // パーツ単位のParticleに使われた場合、ここから外に出てしまうので抑止する。
            // パーツはDestroyが呼ばれないので、独自にDestroyすることは不可。のでDestroyじゃなくて内部Componentを停止する。
        }
        // When isRenderDefault is false, this effect writes nothing to destination; only the copy
        // target gets the image.
        if (m_isRenderDefault)
        {
            Graphics.Blit(source, destination);
        }
    }

    //! コピー有効化
    public void EnableCopy(RenderTexture target, bool isRenderDefault = true)
    {
        m_copyRenderTexture = target;
        m_isRenderDefault = isRenderDefault;

        enabled = true;
    }

    //! コピー無効化
    public void DisableCopy()
    {
        m_copyRenderTexture = null;
        enabled = false;
    }
}
