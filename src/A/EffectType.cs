/*
 * Names of shadow and outline effect presets; declaration order fixes each value, with Shadow at
 * zero.
 */
namespace A
{
    public enum EffectType
    {
        Shadow,
        Outline,
        ShadowAndOutline,
        ShadowAndOutlineLong,
        OverlayShadow,
        MainMenuShadow,
        BigBoyShadow,
        BattleTextShadow,
        WoodenLightShadow,
        WoodenStrongShadow,
        ShopPriceOutline,
    }
}
