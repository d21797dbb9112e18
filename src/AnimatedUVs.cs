/*
 * Scrolls the first material's main texture by m_v2UVRate, scaled by TurningManager.cStr. It
 * advances only while TurningManager's action is Straight or TurnAndHill.
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour
{
    internal const int m_iMaterialIndex = 0;
    internal Vector2 m_v2UVOffset = Vector2.zero;
    public Vector2 m_v2UVRate = new Vector2(1f, 0f);
    internal const string m_strTextureName = "_MainTex";
    internal Vector2 l_v2OldOffsets = Vector2.zero;

    private void LateUpdate()
    {
        if ((TurningManager.action == TurningManager.CurrentAction.Straight) || (TurningManager.action == TurningManager.CurrentAction.TurnAndHill))
        {
            // At other actions the offset holds still rather than resetting.
            this.m_v2UVOffset += (this.m_v2UVRate * Time.deltaTime) * TurningManager.cStr;
        }
        // Pins y to the offset read in Start, so any y component in m_v2UVRate has no effect and
        // only x scrolls.
        this.m_v2UVOffset.y = this.l_v2OldOffsets.y;
        base.renderer.materials[m_iMaterialIndex].SetTextureOffset(m_strTextureName, this.m_v2UVOffset);
    }

    private void Start()
    {
        this.l_v2OldOffsets = base.renderer.materials[m_iMaterialIndex].GetTextureOffset(m_strTextureName);
    }
}
