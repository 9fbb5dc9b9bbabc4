/// <summary>
/// Something that can be dropped on a Droppable.
/// </summary>
public class InventoryItem {
}
