/*
 * Fills Word templates with Aspose.Words: text between two WordHelper.ControlChar characters is a
 * key, replaced either with text looked up in a data dictionary or, when it contains
 * WordHelper.ImgMarkStr, with an image. The public document field holds the document, and the two
 * private lists record each key with the paragraph it was found in. Those lists are filled only by
 * GetAllKeys, which runs at the end of OrganizeDocuments, so that call must come before
 * SetDataByKey(Dictionary) or ReplaceAllPicture can find any key. OrganizeDocuments and
 * InsertDPPicture split the document into one document per page, clone and renumber pages as table
 * settings or an image list require, and append the pages back. The string overload of
 * SetDataByKey, InsertPicture and MergeDoc work on the document directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using System.Drawing.Imaging;
using System.Drawing;
using Aspose.Words.Drawing;
using System.IO;
using Aspose.Words.Replacing;
using Selbera.Aspose.Excel;
using System.Text.RegularExpressions;

namespace Selbera.Aspose.Word
{
    public class AsposeWord
    {

        /// <summary>
        /// Public so callers can read or save it directly; OrganizeDocuments and InsertDPPicture
        /// empty it and refill it with copies of its own pages.
        /// </summary>
        public Document document;

        /// <summary>
        /// Each instance holds its own key lists. The file constructor resets them.
        /// </summary>
        private List<WordPictureModel> _allPicturesKeys = new List<WordPictureModel>();

        /// <summary>
        /// Each entry stores the full key with both delimiters plus its paragraph, so SetDataByKey
        /// can replace inside that paragraph only.
        /// </summary>
        private List<WordStrKeyModel> _allStringKeys = new List<WordStrKeyModel>();

        /// <summary>
        /// Aspose.Word授权文件的路径
        /// </summary>
        public static string LicFilePath
        {
            get
            {
                // The license path is built beside the executing assembly, not the working
                // directory, and is rebuilt on every read.
                string allDir = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string parentDir = Path.GetDirectoryName(allDir);

                string LicFilePath = Path.Combine(parentDir, "Configs", "Aspose.Total.lic");

                return LicFilePath;
            }
        }
        /// <summary>
        /// This constructor starts with empty key lists.
        /// </summary>
        public AsposeWord()
        {
            // The license is applied before any Document is created in this instance.
            global::Aspose.Words.License license = new global::Aspose.Words.License();
            license.SetLicense(LicFilePath);
            document = new Document();

        }
        /// <summary>
        /// 以word模版文件创建对象
        /// </summary>
        /// <param name="fileName"></param>
        public AsposeWord(string fileName)
        {
            global::Aspose.Words.License license = new global::Aspose.Words.License();
            license.SetLicense(LicFilePath);
            // Keys are not scanned when the template loads, so the key lists stay empty until
            // OrganizeDocuments runs GetAllKeys.
            document = new Document(fileName);

            _allPicturesKeys = new List<WordPictureModel>();


            _allStringKeys = new List<WordStrKeyModel>();

        }


        /// <summary>
        /// 按Key设置文本,为文档的所有Key设置值
        /// </summary>
        /// <param name="data">数据集合</param>
        /// <returns></returns>
        public bool SetDataByKey(Dictionary<object, object> data)
        {
            FindReplaceOptions options = new FindReplaceOptions();

            // Only keys recorded by GetAllKeys are visited; with an empty list, only the cleanup
            // after the loop changes the document.
            foreach (var key in _allStringKeys)
            {
                string value = string.Empty;
                // ParseTextFunction receives the delimited key; a null result is written as "/",
                // so a key with no data still disappears from the page.
                string strValue = ExcelHelper.ParseTextFunction(data, key.Key);
                if (strValue != null)
                    value = strValue.ToString();
                else
                    value = "/";

                // Range.Replace replaces every occurrence in that paragraph, so a second entry for
                // the same key and paragraph finds nothing left to replace.
                key.Paragraph.Range.Replace(key.Key, value, options);
            }

            // GetKeyByParagraph skips empty segments, so a delimiter pair with nothing between is
            // never a key; this removes such pairs from the whole document. True is returned in
            // every case.
            document.Range.Replace(WordHelper.ControlChar.ToString() + WordHelper.ControlChar.ToString(), string.Empty);
            return true;
        }

        /// <summary>
        /// 替换文档里的xx
        /// </summary>
        /// <param name="document"></param>
        /// <param name="str"></param>
        /// <param name="oldStr"></param>
        public void ReplacexXByDocument(Document document, string str, params string[] oldStr)
        {
            // Only tables in the body of the first section are visited.
            TableCollection tables = document.Sections[0].Body.Tables;
            foreach (Table table in tables)
            {
                ReplacexXByTable(table, str, oldStr);
            }
        }

        /// <summary>
        /// 替换表格里的xx
        /// </summary>
        /// <param name="table"></param>
        /// <param name="str"></param>
        /// <param name="oldStr"></param>
        public void ReplacexXByTable(Table table, string str, params string[] oldStr)
        {
            foreach (Row row in table.Rows)
            {
                ReplacexXByRow(row, str, oldStr);
            }
        }

        /// <summary>
        /// 替换行列里的xx
        /// </summary>
        /// <param name="row"></param>
        /// <param name="str"></param>
        /// <param name="oldStr"></param>
        public void ReplacexXByRow(Row row, string str, params string[] oldStr)
        {
            foreach (Cell cell in row.Cells)
            {
                foreach (Paragraph paragaph in cell.Paragraphs)
                {
                    // Text with no ControlChar splits into one element and is skipped, so
                    // replacements touch only paragraphs holding at least one delimiter.
                    string[] paraArray = paragaph.GetText().Split(WordHelper.ControlChar);
                    if (paraArray.Length < 2)
                        continue;

                    // Each entry of oldStr is replaced by str in turn; OrganizeDocuments passes
                    // one old string, for example turning X# into X2#.
                    foreach (string str1 in oldStr)
                    {
                        paragaph.Range.Replace(str1, str);
                    }


                }
            }
        }

        /// <summary>
        /// 按Key设置文本
        /// </summary>
        /// <param name="key">key值</param>
        /// <param name="value">value值</param>
        /// <returns></returns>
        public bool SetDataByKey(string key, string value)
        {
            // The key is wrapped in delimiters here, so callers pass the bare key; every
            // occurrence in the document is replaced without using the key lists, and true is
            // always returned.
            document.Range.Replace(string.Format("{0}{1}{2}", WordHelper.ControlChar, key, WordHelper.ControlChar), value, new FindReplaceOptions());
            return true;
        }

        /// <summary>
        /// 获取所有图片的Key
        /// </summary>
        /// <returns></returns>
        public List<WordPictureModel> GetAllPictureKeys()
        {
            // Returns the live list, so removals by InsertPicture and ReplaceAllPicture show
            // through it.
            return _allPicturesKeys;
        }
        /// <summary>
        ///替换所有的图片
        ///实验所需
        /// </summary>
        /// <returns></returns>
        public void ReplaceAllPicture()
        {
            // The picture file depends on the key Name. For any other name fileName is empty, and
            // that key is skipped.
            foreach (var picture in _allPicturesKeys)
            {
                string fillPicPath = string.Empty;
                string currentDir = Directory.GetCurrentDirectory();
                string picDir = Path.Combine(currentDir, "File");
                string fileName = String.Empty;
                switch (picture.Name)
                {
                    case "A":
                        fileName = "Approver.gif";
                        break;
                    case "C":
                        fileName = "Checker.bmp";
                        break;
                    case "I":
                        fileName = "Inspector.jpg";
                        break;
                    default: break;

                }
                if (string.IsNullOrEmpty(fileName))
                    continue;
                fillPicPath = Path.Combine(picDir, fileName);





                Image image = Image.FromFile(fillPicPath);
                // The model's RotateFlipType is applied to the loaded image before it is inserted.
                if (picture.RotateFlipType != RotateFlipType.RotateNoneFlipNone)
                {
                    image.RotateFlip(picture.RotateFlipType);
                }
                DocumentBuilder writer = new DocumentBuilder(document);
                writer.MoveTo(picture.Paragraph);
                // The image goes inline into the key's paragraph, using the model's width and
                // height.
                writer.InsertImage(image, RelativeHorizontalPosition.Page, 0, RelativeVerticalPosition.Page,
                0, picture.Width, picture.Height, WrapType.Inline);

                // The delimited key text is then removed from the whole document, not only from
                // that paragraph.
                document.Range.Replace(string.Format("{0}{1}{2}", WordHelper.ControlChar, picture.Key,
                    WordHelper.ControlChar), string.Empty, new FindReplaceOptions());
            }

            // The list is cleared after the loop, so skipped keys are dropped as well.
            _allPicturesKeys.Clear();
        }

        /// <summary>
        /// 插入图片到Word
        /// </summary>
        /// <param name="insertPicture"></param>
        /// <param name="pictureFilePath"></param>
        public void InsertPicture(WordPictureModel insertPicture, string pictureFilePath)
        {
            // Loads the file and hands it to the Image overload, which does the insertion and the
            // key removal.
            Image image = Image.FromFile(pictureFilePath);

            InsertPicture(insertPicture, image);
        }

        /// <summary>
        /// 插入图片到Word
        /// </summary>
        /// <param name="insertPicture"></param>
        /// <param name="picture"></param>
        public void InsertPicture(WordPictureModel insertPicture, Image picture)
        {
            if (insertPicture.RotateFlipType != RotateFlipType.RotateNoneFlipNone)
            {
                // RotateFlip changes the passed Image itself, so a caller reusing it sees the
                // rotated version.
                picture.RotateFlip(insertPicture.RotateFlipType);
            }

            DocumentBuilder writer = new DocumentBuilder(document);
            writer.MoveTo(insertPicture.Paragraph);
            writer.InsertImage(picture, RelativeHorizontalPosition.Page, 0, RelativeVerticalPosition.Page, 0, insertPicture.Width, insertPicture.Height, WrapType.Inline);
            document.Range.Replace(string.Format("{0}{1}{2}", WordHelper.ControlChar, insertPicture.Key, WordHelper.ControlChar), string.Empty, new FindReplaceOptions());
            // Removing the model leaves GetAllPictureKeys listing only keys not yet filled.
            _allPicturesKeys.Remove(insertPicture);
        }

        /// <summary>
        /// 合并两个Word文件
        /// </summary>
        /// <param name="mergefilePath"></param>
        /// <returns></returns>
        public bool MergeDoc(string mergefilePath)
        {
            Document doc1 = new Document(mergefilePath);

            // The second file is appended after the current content, keeping its own formatting;
            // true is returned in every case.
            document.AppendDocument(doc1, ImportFormatMode.KeepSourceFormatting);

            return true;
        }

        /// <summary>
        /// 写入到文件
        /// </summary>
        /// <param name="fileName"></param>
        public void WriteToFile(string fileName)
        {
            // Save picks the output format from the file extension.
            document.Save(fileName);
            document.Clone();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            document.Clone();
        }

        /// <summary>
        /// 获取所有的Key值，并设置该Key值所在的段落，以方便以后的替换文值
        /// </summary>
        private void GetAllKeys()
        {
            // Scans each section in three passes: body paragraphs, paragraphs in cells of body
            // tables, then paragraphs of each header and footer. New keys are appended to the
            // existing lists, which are not cleared here.
            List<string> keys = new List<string>();

            for (int a = 0; a < document.Sections.Count; a++)
            {
                foreach (Paragraph p in document.Sections[a].Body.Paragraphs)
                {
                    string paraText = p.GetText();

                    GetKeyByParagraph(p);

                }

                // Body.Paragraphs holds only direct paragraphs, not those inside tables, so table
                // cells are walked separately.
                TableCollection tables = document.Sections[a].Body.Tables;
                foreach (Table table in tables)
                {
                    foreach (Row row in table.Rows)
                    {
                        foreach (Cell cell in row.Cells)
                        {

                            foreach (Paragraph p in cell.Paragraphs)
                            {
                                GetKeyByParagraph(p);
                            }
                        }
                    }
                }

                HeaderFooterCollection headers = document.Sections[a].HeadersFooters;

                foreach (HeaderFooter header in headers)
                {
                    foreach (Paragraph p in header.Paragraphs)
                    {
                        GetKeyByParagraph(p);
                    }
                }


            }

        }

        /// <summary>
        /// 获取文档中所有的Key
        /// </summary>
        /// <param name="paragraph"></param>
        private void GetKeyByParagraph(Node paragraph)
        {
            List<string> keys = new List<string>();

            // Splitting on the delimiter puts keys at odd indices: with the delimiter written as
            // |, "Name: |N| and |M|" gives [Name: , N, and , M, ], so i visits N and M. A lone
            // delimiter makes the text after it a key at index 1.
            string[] paraArray = paragraph.GetText().Split(WordHelper.ControlChar);
            if (paraArray.Length < 2)
                return;

            for (int i = 1; i < paraArray.Length; i += 2)
            {
                if (string.IsNullOrEmpty(paraArray[i]))
                    continue;

                // Segments containing ImgMarkStr become picture models built from the raw segment;
                // the others are stored as text keys with both delimiters added back.
                if (paraArray[i].IndexOf(WordHelper.ImgMarkStr) != -1)
                {
                    _allPicturesKeys.Add(new WordPictureModel(paraArray[i], paragraph));
                }
                else
                {
                    _allStringKeys.Add(new WordStrKeyModel()
                    {
                        Key = string.Format("{0}{1}{2}", WordHelper.ControlChar, paraArray[i], WordHelper.ControlChar),
                        Paragraph = paragraph
                    });
                }
            }
        }

        /// <summary>
        /// Expands table-driven repeats page by page, then rebuilds the document from the resulting
        /// page list and rescans keys. A table whose Description holds JSON with R, S and PR uses
        /// row R as a template; CCP and CCPS add further page groups.
        /// </summary>
        public void OrganizeDocuments(Dictionary<object, object> data)
        {
            //父文档的克隆
            DocumentPageSplitter splitter = new DocumentPageSplitter(document);
            // Pages are split from the unchanged document first; all later edits act on these page
            // copies.
            List<Document> clonePages = new List<Document>();
            for (int a = 0; a < document.PageCount; a++)
            {
                clonePages.Add(splitter.GetDocumentOfPage(a + 1));
            }

            for (int a = 0; a < clonePages.Count; a++)
            {
                for (int b = 0; b < clonePages[a].Sections.Count; b++)
                {
                    TableCollection tables = clonePages[a].Sections[b].Body.Tables;
                    foreach (Table t in tables)
                    {
                        Table table = t;
                        if (!string.IsNullOrEmpty(table.Description))
                        {
                            dynamic parameters = JsonSerializerHelper.Deserialize<object>(table.Description);
                            // Description is cleared before any cloning, so copies made below
                            // carry no settings and are not expanded again when the outer loop
                            // reaches them.
                            table.Description = "";

                            string repeat = parameters.R;
                            string copySheet = parameters.S;
                            string rowOffset = parameters.PR;
                            string copyCopy = parameters.CCP;
                            string copyCopySheet = parameters.CCPS;
                            // PR must also be set; the Parse calls below throw on a missing or
                            // non-numeric value.
                            if (copySheet != null && repeat != null)
                            {
                                //计算当前行是否可以克隆出更多行
                                int count = data.Where(x => Regex.IsMatch(x.Key.ToString(), "^" + copySheet + "[0-9]+$")).Count();
                                // count is the number of data keys of the form S followed by
                                // digits. With S = T, keys T1 to T7 and PR = 3, count is 7 and
                                // rowRep is ceil(7/3) = 3; with no matches rowRep is 0 and the
                                // single-page form is used.
                                int rowRep = (int)Math.Ceiling(count / double.Parse(rowOffset));
                                string copyIndex = parameters.R;
                                // R is 1-based, so index R-1 is the template row and inserting at
                                // index R places clones right after it.
                                Row row = table.Rows[int.Parse(copyIndex) - 1];// 找到模版行

                                // Clones are made for r = PR down to 2, each inserted at the same
                                // index, so with PR = 3 the rows end up as template, 2, 3.
                                for (int r = int.Parse(rowOffset); r > 1; r--)
                                {
                                    Row cloneRow = (Row)row.Clone(true);
                                    // With several pages the markers become X2#, X2: and so on, to
                                    // be numbered per page later; with one page they become 2#, 2:
                                    // directly.
                                    if (rowRep > 1)
                                    {
                                        ReplacexXByRow(cloneRow, "X" + r.ToString() + "#", "X#");
                                        ReplacexXByRow(cloneRow, "X" + r.ToString() + ":", "X:");
                                    }
                                    else
                                    {
                                        ReplacexXByRow(cloneRow, r.ToString() + "#", "X#");
                                        ReplacexXByRow(cloneRow, r.ToString() + ":", "X:");
                                    }
                                    table.Rows.Insert(int.Parse(copyIndex), cloneRow);
                                }

                                // The template row itself takes number 1 in the same form.
                                if (rowRep > 1)
                                {
                                    ReplacexXByRow(row, "X1#", "X#");
                                    ReplacexXByRow(row, "X1:", "X:");
                                }
                                else
                                {
                                    ReplacexXByRow(row, "1#", "X#");
                                    ReplacexXByRow(row, "1:", "X:");
                                }

                                List<Document> copySheetDocList = new List<Document>();

                                // The edited page is copied as a template and removed, then rowRep
                                // numbered copies are inserted at its place in order.
                                if (rowRep > 1)
                                {
                                    //其它行的模版
                                    Document copyDoc = clonePages[a].Clone();

                                    clonePages.Remove(clonePages[a]);

                                    for (int i = 1; i < rowRep + 1; i++)
                                    {
                                        Document copyDocClone = copyDoc.Clone();
                                        for (int j = 1; j < int.Parse(rowOffset) + 1; j++)
                                        {
                                            // Copy i numbers its rows (i-1)*PR+j: with PR = 3,
                                            // copy 2 turns X1#, X2#, X3# into 4#, 5#, 6#.
                                            int sheetNumbers = (i - 1) * int.Parse(rowOffset) + j;
                                            copyDocClone.Range.Replace(String.Format("X{0}#", j), String.Format("{0}#", sheetNumbers));
                                            copyDocClone.Range.Replace(String.Format("X{0}:", j), String.Format("{0}:", sheetNumbers));
                                        }
                                        // Copies are kept for the column pass below only when CCP
                                        // is set.
                                        if (copyCopy != null)
                                        {
                                            copySheetDocList.Add(copyDocClone);
                                        }
                                        clonePages.Insert(a + i - 1, copyDocClone);
                                    }
                                }

                                if (copyCopy != null && copyCopySheet != null)
                                {
                                    // Without page copies, the single current page is the group to
                                    // repeat.
                                    if (copySheetDocList.Count == 0)
                                    {
                                        copySheetDocList.Add(clonePages[a]);
                                    }
                                    //需要生成多少组列（页)
                                    int ccount = data.Where(x => Regex.IsMatch(x.Key.ToString(), "^" + copyCopySheet + "[0-9]+$")).Count();
                                    // Group 0 is the existing pages, so i starts at 1: with CCP =
                                    // 2 and five matching CCPS keys, copysRep is 3 and the loop
                                    // adds groups 1 and 2.
                                    int copysRep = (int)Math.Ceiling(ccount / double.Parse(copyCopy));
                                    for (int i = 1; i < copysRep; i++)
                                    {
                                        for (int k = 0; k < copySheetDocList.Count; k++)
                                        {
                                            Document copyDocClone = copySheetDocList[k].Clone();
                                            for (int j = 1; j < int.Parse(copyCopy) + 1; j++)
                                            {
                                                // Group i renumbers #CHN, #CHT and #CH markers j to
                                                // i*CCP+j, so with CCP = 2 group 1 uses 3 and 4, and
                                                // group 2 uses 5 and 6.
                                                int sheetNumbers = i * int.Parse(copyCopy) + j;
                                                copyDocClone.Range.Replace(String.Format("#CHN{0}#", j), String.Format("#CHN{0}#", sheetNumbers));
                                                copyDocClone.Range.Replace(String.Format("#CHT{0}#", j), String.Format("#CHT{0}#", sheetNumbers));
                                                copyDocClone.Range.Replace(String.Format("#CH{0}R", j), String.Format("#CH{0}R", sheetNumbers));
                                            }
                                            // Each group is inserted after the groups before it,
                                            // keeping the page order of copySheetDocList within
                                            // the group.
                                            clonePages.Insert(a + i * copySheetDocList.Count + k, copyDocClone);
                                        }

                                    }
                                }
                            }
                        }

                    }
                }
            }
            // The document is emptied and refilled from the page list, keeping each page's
            // formatting, and then GetAllKeys records the keys of the result.
            document.RemoveAllChildren();
            foreach (Document doc in clonePages)
            {
                document.AppendDocument(doc, ImportFormatMode.KeepSourceFormatting);
            }
            GetAllKeys();
        }

        /// <summary>
        /// Searches only body paragraphs of each section, not tables or headers, and returns a
        /// model for the first delimited segment containing key, or null.
        /// </summary>
        private WordPictureModel GetPictureModelByKey(Document clonePage, string key)
        {
            for (int a = 0; a < clonePage.Sections.Count; a++)
            {
                foreach (Paragraph p in clonePage.Sections[a].Body.Paragraphs)
                {
                    string paraText = p.GetText();
                    string[] paraArray = paraText.Split(WordHelper.ControlChar);
                    if (paraArray.Length < 2)
                        continue;

                    for (int i = 1; i < paraArray.Length; i += 2)
                    {
                        if (string.IsNullOrEmpty(paraArray[i]))
                            continue;

                        if (paraArray[i].IndexOf(key) != -1)
                        {
                            WordPictureModel picture = new WordPictureModel(paraArray[i], p);
                            // Width and height are each divided by 2.54 and multiplied by 72.5, so
                            // a width of 5 becomes about 142.7.
                            double inch = picture.Width / 2.54;
                            double pxwidth = picture.Height / 2.54;
                            double width = inch * 72.5;
                            double height = pxwidth * 72.5;
                            picture.Width = width;
                            picture.Height = height;
                            return picture;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Repeats the page holding the #DP:img key once per image path and places one image on
        /// each copy.
        /// </summary>
        public void InsertDPPicture(List<string> imagesPath)
        {
            DocumentPageSplitter splitter = new DocumentPageSplitter(document);
            List<Document> clonePages = new List<Document>();
            for (int a = 0; a < document.PageCount; a++)
            {
                clonePages.Add(splitter.GetDocumentOfPage(a + 1));
            }
            //插入文档
            int ImagePageNumber = 0;
            bool Contains = false;
            // The loop keeps the last page whose text contains #DP:img, so with the key on pages 2
            // and 4 the zero-based index ends as 3.
            for (int i = 0; i < document.PageCount; i++)
            {
                string imgKey = "#DP:img"; //字典格式：DP：img
                if (splitter.GetDocumentOfPage(i + 1).GetText().IndexOf(imgKey) != -1)
                { 
                    ImagePageNumber = i;
                    Contains = true;
                }
            }
            // The page rebuild runs only with two or more paths and a page holding the key.
            if (imagesPath.Count > 1 && Contains == true)
            {
                document.RemoveAllChildren();
                // Pages before the key page are appended unchanged.
                for (int t = 0; t < ImagePageNumber; t++) 
                {
                    string strParent = clonePages[t].GetText();
                    document.AppendDocument(clonePages[t], ImportFormatMode.KeepSourceFormatting);

                }
                foreach (string imagesPathStr in imagesPath)
                {
                    //重新赋值
                    Document clonePage = clonePages[ImagePageNumber].Clone();
                    
                    // The model's size comes from GetPictureModelByKey and is already scaled.
                    WordPictureModel picture = GetPictureModelByKey(clonePage, "DP:img");
                    Image image = Image.FromFile(imagesPathStr);
                    if (picture.RotateFlipType != RotateFlipType.RotateNoneFlipNone)
                    {
                        image.RotateFlip(picture.RotateFlipType);
                    }
                    DocumentBuilder writer = new DocumentBuilder(clonePage);
                    writer.MoveTo(picture.Paragraph);
                    writer.InsertImage(image, RelativeHorizontalPosition.Page, 0, RelativeVerticalPosition.Page,
                    0, picture.Width, picture.Height, WrapType.Inline);
                    
                    // The delimited key is removed from the clone after the image is added.
                    clonePage.Range.Replace(string.Format("{0}{1}{2}", WordHelper.ControlChar, picture.Key, 
                        WordHelper.ControlChar), string.Empty, new FindReplaceOptions());
                    document.AppendDocument(clonePage, ImportFormatMode.KeepSourceFormatting);
                }
                // The remaining pages follow, so the key page is replaced by one copy per image.
                for (int t = ImagePageNumber + 1; t < clonePages.Count; t++)
                { 
                    document.AppendDocument(clonePages[t], ImportFormatMode.KeepSourceFormatting);
                   
                } 
                
            }
            else 
            {
                // With one path or none, or with no key page, no image is inserted; only the first
                // matching key in the body paragraphs is removed from its paragraph.
                WordPictureModel picture = GetPictureModelByKey(document, "DP:img");
                if (picture != null)
                {
                    Node cpy = picture.Paragraph; 
                    cpy.Range.Replace(string.Format("{0}{1}{2}", WordHelper.ControlChar, picture.Key, WordHelper.ControlChar), string.Empty, new FindReplaceOptions());
                }
            }
        }
        

    }
}
