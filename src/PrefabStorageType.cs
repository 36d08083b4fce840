namespace DorteRia
{
    /// <summary>
    /// Keys of the prefabs in PrefabStorage; the numbers are stored in its item list.
    /// </summary>
    public enum PrefabStorageType
    {
        Cell = 0,
        ChipSelector = 1,
        BringDownGoal = 2,
        Conveyor = 3,
        ConveyorPortal = 4,
        RotatingCell = 5,
        MovingCell = 6,
        Biscuit = 7,
        GrassTile = 8,
        ToyMouse = 9,
        Box = 10,
        SpringJail = 11,
    }
}
