namespace DorteRia
{
    /// <summary>
    /// Pooled in-game objects. Each value is the key of its prefab name in
    /// SpawnStringIngameEffect; keys 14-18 (GrassTile1-2, SpringJail1-3) are reached by
    /// arithmetic only.
    /// </summary>
    public enum IngameEffectType
    {
        RollTheToyBall = 0,

        // ChipRed .. ChipPurple, in the colour order of BoardIngredient.
        RedChip = 1,
        YellowChip = 2,
        GreenChip = 3,
        CyanChip = 4,
        BlueChip = 5,
        PurpleChip = 6,

        SpecialChip4 = 7,
        SpecialChip5 = 8,
        SpecialChip6 = 9,
        SpecialChip2x2 = 10,
        RainbowBall = 11,
        CollectingToyMouse = 12,

        // Box1 .. Box5 follow this one, so a box of level n uses EffBombWhiteChip + n - 1.
        EffBombWhiteChip = 19,

        HorizontalBomb = 24,
        VerticalBomb = 25,
        RoundBomb = 26,

        EffVerticalBomb = 27,   // eff_1x4
        EffBurstToyBall = 28,   // eff_2x2
        EffRoundBomb = 29,      // eff_3x3
        EffHorizontalBomb = 30, // eff_4x1
        EffBurstBox = 31,
        EffBurstGrass = 32,
        EffCollect = 33,
        EffHighlightCell = 34,
        EffHintOutline = 35,
        ToastMessageLevelClear = 36,
        ToastMessageShuffle = 37,

        // A collected colour chip flies to its goal as the chip itself, so EffBrokenChip_Red +
        // colour index is ChipRed .. ChipPurple.
        EffBrokenChip_Red = RedChip,
    }
}
