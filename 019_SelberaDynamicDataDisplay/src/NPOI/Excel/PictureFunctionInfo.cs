/*
 * Holds an Excel cell's comment text together with its row and column, and derives an image
 * rotation from the text after the last '&'.
 */
using System;
using System.Drawing;

namespace Selbera.DynamicDataDisplay.NPOI.Excel {
  /// <summary>
  /// Excel导入图片函数-信息
  /// </summary>
  public class PictureFunctionInfo {
    public string Function {
      get;
      set;
    }

    public int RowIndex {
      get;
      set;
    }

    public int ColumnIndex {
      get;
      set;
    }

    public RotateFlipType RotateFlip {
      get {
        // E.g. "x&90" gives Rotate90FlipNone and "a&b&180" gives Rotate180FlipNone; empty text, no
        // '&', or any other suffix such as "45" gives no rotation.
        if(string.IsNullOrEmpty(Function) || !Function.Contains("&")) return RotateFlipType.RotateNoneFlipNone;
        var value = Function.Substring(Function.LastIndexOf("&") + 1);
        if("90" == value) return RotateFlipType.Rotate90FlipNone;
        if("180" == value) return RotateFlipType.Rotate180FlipNone;
        if("270" == value) return RotateFlipType.Rotate270FlipNone;
        return RotateFlipType.RotateNoneFlipNone;
      }
    }

    public PictureFunctionInfo(string commentContent, int row, int column) {
      Function = commentContent;
      RowIndex = row;
      ColumnIndex = column;
    }
  }
}
