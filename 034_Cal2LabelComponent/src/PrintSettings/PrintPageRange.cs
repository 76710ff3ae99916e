/*
 * Represents a range of pages from PageFrom to PageTo and converts between ranges and text. A
 * single range is written as from-to and parsed by splitting on the hyphen. A list of ranges is
 * written comma-separated and parsed with a regular expression that finds each range and hands
 * every match to the single-range parser. Text produced by either ToString can therefore be read
 * back by the matching TryParse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cal2.LabelComponent.PrintSettings
{
    /// <summary>
    /// 表示打印页面范围。
    /// </summary>
    [Serializable]
    public class PrintPageRange
    {
        #region Fields

        /// <summary>
        /// 页面范围连接符，<see cref="string"/>类型。
        /// </summary>
        public const string PAGE_HYPHEN = "-";

        #endregion

        #region Constructors

        /// <summary>
        /// 初始化<see cref="PrintPageRange"/>类的新实例。
        /// </summary>
        public PrintPageRange() { }

        /// <summary>
        /// 初始化<see cref="PrintPageRange"/>类的新实例，该实例包含指定页面。
        /// </summary>
        /// <param name="page">页面索引，<see cref="int"/>类型。页面索引从1开始。</param>
        public PrintPageRange(int page)
        {
            // A single page is stored as a range with equal ends, so new PrintPageRange(4) prints
            // as 4-4.
            this.PageFrom = page;
            this.PageTo = page;
        }

        /// <summary>
        /// 初始化<see cref="PrintPageRange"/>类的新实例，该实例包含指定页面范围内的所有页面。
        /// </summary>
        /// <param name="pageFrom">起始页码索引，<see cref="int"/>类型。页面索引从1开始。</param>
        /// <param name="pageTo">结束页面索引，<see cref="int"/>类型。页面索引从1开始。</param>
        public PrintPageRange(int pageFrom, int pageTo)
        {
            // Both ends are stored as given; nothing checks that they are at least 1 or that
            // pageFrom does not exceed pageTo.
            this.PageFrom = pageFrom;
            this.PageTo = pageTo;
        } 
        #endregion

        #region Properties

        /// <summary>
        /// 获取页面范围的起始页码索引。页面索引总是从1开始。
        /// </summary>
        /// <value>页面范围的起始页码索引，<see cref="int"/> 类型。页面索引总是从1开始。</value>
        public int PageFrom { get; set; }

        /// <summary>
        /// 获取页面范围的结束页码索引。页面索引总是从1开始。
        /// </summary>
        /// <value>页面范围的结束页码索引。页面索引总是从1开始。</value>
        public int PageTo { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// 将指定的含有页面范围的字符串转换为其<see cref="PrintPageRange"/>等效项，并返回一个指示转换是否成功的<see cref="bool"/>。
        /// </summary>
        /// <param name="printPageRangeString">要转换的含有页面范围的<see cref="string"/>。</param>
        /// <param name="printPageRange">当此方法返回时，包含一个<see cref="PrintPageRange"/>类型的值，该值等效于<paramref name="printPageRangeString"/>中包含的数值，如果该转换失败，则为一个空的<see cref="PrintPageRange"/>实例。此参数未经初始化即被传递。</param>
        /// <returns>如果成功，则为<c>true</c>；否则为<c>false</c>。</returns>
        /// <exception cref="System.FormatException"><paramref name="printPageRangeString"/>不是有效的<see cref="PrintPageRange"/>格式。</exception>
        public static bool TryParse(string printPageRangeString, out PrintPageRange printPageRange)
        {
            bool result = false;
            // When the result is false, the out value is this empty instance, with PageFrom and
            // PageTo both 0.
            printPageRange = new PrintPageRange();
            // Empty pieces are dropped, so 3- and -3 both become the single page 3. The text 1-2-3
            // yields three pieces and returns false.
            string[] pages = printPageRangeString.Split(new string[] { PAGE_HYPHEN }, StringSplitOptions.RemoveEmptyEntries);
            if (pages.Length == 1)
            {
                // int.Parse throws FormatException or OverflowException for a piece that is not a
                // number or is too large, such as a in a-3, instead of returning false.
                int page = int.Parse(pages[0]);
                printPageRange = new PrintPageRange(page);
                result = true;
            }
            else if (pages.Length == 2)
            {
                int pageFrom = int.Parse(pages[0]);
                int pageTo = int.Parse(pages[1]);
                // The ends are not reordered: 5-2 gives PageFrom 5 and PageTo 2.
                printPageRange = new PrintPageRange(pageFrom, pageTo);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 将指定的含有页面范围的字符串转换为其<see cref="PrintPageRange"/>等效项，并返回一个指示转换是否成功的<see cref="bool"/>。
        /// </summary>
        /// <param name="printPageRangesString">要转换的含有页面范围的<see cref="string"/>。</param>
        /// <param name="printPageRanges">当此方法返回时，包含一个<see cref="PrintPageRange"/>类型的泛型列表，该列表中的值等效于<paramref name="printPageRangesString"/>中包含的数值，如果该转换失败，则为空列表。此参数未经初始化即被传递。</param>
        /// <returns>如果成功，则为<c>true</c>；否则为<c>false</c>。</returns>
        /// <exception cref="System.FormatException"><paramref name="printPageRangesString"/>不是有效的<see cref="PrintPageRange"/>格式。</exception>
        public static bool TryParse(string printPageRangesString, out List<PrintPageRange> printPageRanges)
        {
            bool result;
            printPageRanges = new List<PrintPageRange>();
            // At each position the two-number alternative is tried first, so 1-3,5 yields 1-3 and
            // 5. Any non-digit text separates ranges. The text 1--3 yields 1 and 3, because the
            // double hyphen breaks the first alternative.
            Regex r = new Regex("(?'range'(\\d+-\\d+)|(\\d+))");
            var matchs = r.Matches(printPageRangesString);
            // Text without digits, including an empty string, returns false with an empty list.
            if (matchs.Count == 0)
            {
                result = false;
            }
            else
            {
                foreach (Match item in matchs)
                {
                    string pageRange = item.Groups["range"].Value;
                    PrintPageRange range;
                    // Every match holds one or two digit runs, so the single-range parse succeeds
                    // unless a number overflows int, in which case it throws.
                    if (TryParse(pageRange, out range))
                    {
                        printPageRanges.Add(range);
                    }
                }
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 返回表示当前页面范围的<see cref="string"/>。
        /// </summary>
        /// <returns>形如“起始页-结束页”的<see cref="string"/>。</returns>
        public override string ToString()
        {
            // Both ends are always written, even for a single page.
            return string.Format("{0}{1}{2}", this.PageFrom, PAGE_HYPHEN, this.PageTo);
        }

        /// <summary>
        /// 创建当前集合的<see cref="string"/>等效项，。
        /// </summary>
        /// <param name="printPageRanges">含有<see cref="PrintPageRange"/>对象的泛型集合。</param>
        /// <returns>含有当前<see cref="PrintPageRange"/>泛型集合的<see cref="string"/>等效项。</returns>
        public static string ToString(IEnumerable<PrintPageRange> printPageRanges)
        {
            // A null sequence gives null and an empty one gives an empty string. Otherwise the
            // ranges are joined with commas: 1-3 and 5-5 give 1-3,5-5, which the list TryParse
            // reads back.
            if (printPageRanges == null)
            {
                return null;
            }
            string result = string.Join(",", printPageRanges.Select(p => p.ToString()));
            return result;
        }

        #endregion

    }



}
