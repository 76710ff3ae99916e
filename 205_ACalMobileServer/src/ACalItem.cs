/*
 * Holds one item's id, name, status text and whether it has an action.
 */
namespace ACalMobileServer
{
    public class ACalItem
    {
        public int Id { get; set; }
        public string ItemName { get; set; }
        public string Status { get; set; }
        public bool HasAction { get; set; }
    }
}
