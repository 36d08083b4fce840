/*
 * Colour chip that, after base initialisation, sets its sprite to the basis sorting order and
 * places itself on its cell through SetChip.
 */
namespace DorteRia
{
    public class ColorChip : Chip
    {
        public override void Initialize(BoardIngredient type, Cell cell)
        {
            base.Initialize(type, cell);
            sprite.sortingOrder = Board.orderInLayerBasis;
            cell.SetChip(this);
        }
    }
}
