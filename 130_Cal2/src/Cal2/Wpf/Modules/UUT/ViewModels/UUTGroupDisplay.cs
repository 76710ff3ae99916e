/*
 * Tree node for grouping UUTs, carrying a display tag, an ID and an arbitrary search condition.
 * The constructor leaves ChildNodeList and ParentNode null, so callers must link nodes themselves.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using System.Collections.ObjectModel;

    public class UUTGroupDisplay
      {
        public ObservableCollection<UUTGroupDisplay> ChildNodeList { get; set; }
        public UUTGroupDisplay ParentNode { get; set; }

          public string Tag { get; private set; }
          public int ID { get; set; }
          public object SearchCondition { get; set; }
          public bool IsExpander { get; set; }

          public UUTGroupDisplay(string tag, int id, object searchCondition)
          {
              Tag = tag;
              ID = id;
              SearchCondition = searchCondition;
          }
    }
}
