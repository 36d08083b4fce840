namespace DorteRia
{
    /// <summary>
    /// What a board position holds. The six colour chips must stay 8..13 in the order of the
    /// level codes BA.C1..BA.C6, because chips are made and indexed as 8 + colour.
    /// </summary>
    public enum BoardIngredient
    {
        None = 0,
        Cell = 1,
        BringDownGoal = 2,
        Biscuit = 3,
        GrassTile = 4,
        Conveyor = 5,
        RotatingCell = 6,
        MovingCell = 7,

        RedChip = 8,
        YellowChip = 9,
        GreenChip = 10,
        CyanChip = 11,
        BlueChip = 12,
        PurpleChip = 13,

        SpecialChip2x2 = 14,
        SpecialChip4 = 15,
        SpecialChip5 = 16,
        SpecialChip6 = 17,
        ToyMouse = 18,
        Box = 19,
        SpringJail = 20,
        HorizontalBomb = 21,
        VerticalBomb = 22,
        RoundBomb = 23,
        RainbowBall = 24,

        // Other names for the first colour, used when counting from red.
        Chip1 = RedChip,
        ColorChip_Red = RedChip,
    }
}
