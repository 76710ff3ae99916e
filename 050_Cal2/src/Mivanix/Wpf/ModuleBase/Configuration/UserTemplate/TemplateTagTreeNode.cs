using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate.TemplateDocs;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// Fixed tree of template categories. The suffix of each field name mirrors its position in the
    /// tree, each C-digit pair being one level, so C0C0C1C2 sits under C0C0C1. The ID strings are
    /// the persistent keys used by FitTagForField; changing one breaks the link to anything already
    /// saved with the old value.
    /// </summary>
    public class TemplateTagTreeNode : TemplateTagBase
    {
        /// <summary>
        /// Declared before the node fields on purpose: static initializers run in textual order,
        /// and if this list were moved below them it would still be null when the first constructor
        /// calls Tags.Add, and type initialization would fail.
        /// </summary>
        public static readonly List<TemplateTagTreeNode> Tags = new List<TemplateTagTreeNode>();

        /// <summary>
        /// Root node; every other node's name starts with this prefix.
        /// </summary>
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0 = new TemplateTagTreeNode() { ID = 
            "ae47c26e3d1a431593ea0e52938e1067", Comment = "所有模板" };

        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0 = new TemplateTagTreeNode() { ID = "46875e1cc43b4c1981118da82435bd7f", Comment = "证书模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0 = new TemplateTagTreeNode() { ID = "5dcf6c3982244460a917222b4d80dc55", Comment = "压力模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C0 = new TemplateTagTreeNode() { ID = "6bcbab6a1c8d416aa5192ade6f277ac0", Comment = "检定模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C0C0 = new TemplateTagTreeNode() { ID = "76e047a0d91d431da0eb223e7a709be7", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C1 = new TemplateTagTreeNode() { ID = "def606f4a7354161909b90c06eb7cefc", Comment = "校准模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C1C0 = new TemplateTagTreeNode() { ID = "090b8b46938a41d0862ce762453f98e5", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C2 = new TemplateTagTreeNode() { ID = "757bd81d5eed4baba57c6672c18513ce", Comment = "测试模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C2C0 = new TemplateTagTreeNode() { ID = "a39c85b320814b67898ea0a963449785", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C3 = new TemplateTagTreeNode() { ID = "2fc520c8b2f2427190e0a226144d6012", Comment = "报告模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C0C4 = new TemplateTagTreeNode() { ID = "a9e62514fc7d4c1eb7fefddd42837c86", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1 = new TemplateTagTreeNode() { ID = "2b7c44fcbebe4e9f9a4c6ec42e80e1d8", Comment = "温度模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C0 = new TemplateTagTreeNode() { ID = "4997dfb9a703414cb9fe2a2ac2caf619", Comment = "检定模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C0C0 = new TemplateTagTreeNode() { ID = "ec05d7f5c2d649bbba41f18636ebac34", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C1 = new TemplateTagTreeNode() { ID = "e1725b9225504aac97684da97584197f", Comment = "校准模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C1C0 = new TemplateTagTreeNode() { ID = "90d4cfff58824a758ab8e184ae955c9a", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C2 = new TemplateTagTreeNode() { ID = "1cd2debd5cb845d38dd5813248a4ad3b", Comment = "测试模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C2C0 = new TemplateTagTreeNode() { ID = "61a5134f1f8140fa95ce31fd07bc3041", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C3 = new TemplateTagTreeNode() { ID = "3af81d576b544b389d61dba5fb3dd762", Comment = "报告模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C1C4 = new TemplateTagTreeNode() { ID = "aec0085ab56d499798a0d1309ef3962e", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2 = new TemplateTagTreeNode() { ID = "eb336828d0974da98a709af0ab1b1f21", Comment = "过程模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C0 = new TemplateTagTreeNode() { ID = "3068c5dbc25644ccac23110897b59f30", Comment = "检定模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C0C0 = new TemplateTagTreeNode() { ID = "29f46faa46e1460eb8fde5859822869c", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C1 = new TemplateTagTreeNode() { ID = "397aef1fb96645749a785ff22f938113", Comment = "校准模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C1C0 = new TemplateTagTreeNode() { ID = "7847e67bf53447a7b0d3fb93376fd0f3", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C2 = new TemplateTagTreeNode() { ID = "cfdbfc1c07ce4924b9f993eb1f688e68", Comment = "测试模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C2C0 = new TemplateTagTreeNode() { ID = "0d6d2d52c53d4500a7dea9521c3a8320", Comment = "封面模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C3 = new TemplateTagTreeNode() { ID = "bc2c6565732f4689885f565dc357668b", Comment = "报告模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C2C4 = new TemplateTagTreeNode() { ID = "076b5c0264954598a8e78067c4e475cf", Comment = "封面模板" };
        /// <summary>
        /// Only one level below the certificate node, unlike the other cover nodes, which sit under
        /// a measurement kind or a purpose.
        /// </summary>
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C0C3 = new TemplateTagTreeNode() { ID = "3cdc2b52e3d94fafad700b8cbfe02dd6", Comment = "封面模板" };

        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C1 = new TemplateTagTreeNode() { ID = "e03df9c9dfe44089a660ab05af03fa58", Comment = "条形码模板" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C1C0 = new TemplateTagTreeNode() { ID = "3c2e26bf38784f3aaa6eee73ce6599e2", Comment = "Brother 打印机" };
        public static readonly TemplateTagTreeNode ExTreeViewNode_C0C1C1 = new TemplateTagTreeNode() { ID = "21730377ad6846e583390aff55de5e2a", Comment = "GoDEX EZ-1100PLUS 打印机" };

        /// <summary>
        /// Fixed for every node; individual nodes are distinguished by ID, not by tag name.
        /// </summary>
        public override string TagName
        {
            get { return "TreeNode"; }
        }

        protected TemplateTagTreeNode()
        {
            // Every instance registers itself here on construction, so each static field below
            // lands in Tags in declaration order before any lookup can run. The constructor is
            // protected, so only this class and subclasses can add entries; a subclass instance is
            // registered too.
            Tags.Add(this);
        }

        /// <summary>
        /// Set only in the object initializers above, so a node's ID and Comment cannot change
        /// after the type is initialized.
        /// </summary>
        public string ID { get; private set; }
        public string Comment { get; private set; }

        /// <summary>
        /// Resolves a stored field value to its tree node. Any non-string input, including null,
        /// returns null without searching.
        /// </summary>
        internal static TemplateTagTreeNode FitTagForField(object field)
        {
            TemplateTagTreeNode tag = null;

            if (field is string)
            {
                // try find out the right "tag name"
                var fieldValue = field as string;

                // Matching is an exact, case-sensitive string comparison against ID. If two nodes
                // ever share an ID, only the first registered one is returned, so IDs must stay
                // unique. No match yields null.
                tag = Tags.FirstOrDefault(t => t.ID == fieldValue);
            }

            return tag;
        }

    }
}
