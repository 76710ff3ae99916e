/*
 * Moves keyboard focus among the four octet boxes and the port box so an address can be typed
 * without pressing Tab. The PreviewKeyDown handlers act on Delete and Backspace in an empty box
 * and on Space in a filled one. The KeyUp handlers act on the arrow keys in an empty box and on
 * the period keys in a filled one. Every move goes through MoveFocus to the next or previous
 * control in tab order; txt4 moves forward only while IsPortShow is true, and txtPort only ever
 * moves back.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Selbera.UserControls.TextBoxs
{
    public partial class ucIPAddress : UserControl
    {
        /// <summary>
        /// txt1用KeyDownイベント
        /// Delさのれたときは次のテキストボックスに飛ばす
        /// Spaceの時は次のテキストボックスに飛ばす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // PreviewKeyDown runs before the key edits the box, so the emptiness test sees the
            // text as it was before this key.
            if (string.IsNullOrEmpty(tb.Text))
            {
                // Delete in an empty first box has nothing to remove, so focus jumps forward. This
                // is the one Delete case that leaves e.Handled unset.
                if (e.Key == Key.Delete)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else
            {
                // Space in a filled box acts as a separator: focus moves on, and the key is marked
                // handled so it goes no further.
                if (e.Key == Key.Space)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// txt2用KeyDownイベント
        /// Delさのれたときは次のテキストボックスに飛ばす
        /// Backの時は前のテキストボックスに飛ばす
        /// Spaceの時は次のテキストボックスに飛ばす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same rules as txt1, plus Backspace in an empty box, which moves back to the previous
            // box; here Delete is also marked handled.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (e.Key == Key.Delete)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
                if (e.Key == Key.Back)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
            else
            {
                if (e.Key == Key.Space)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 3用KeyDownイベント
        /// Delさのれたときは次のテキストボックスに飛ばす
        /// Backの時は前のテキストボックスに飛ばす
        /// Spaceの時は次のテキストボックスに飛ばす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Identical to txt2_PreviewKeyDown, for the third box.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (e.Key == Key.Delete)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
                if (e.Key == Key.Back)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
            else
            {
                if (e.Key == Key.Space)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 4用KeyDownイベント
        /// Delさのれたときは次のテキストボックスに飛ばす
        /// Backの時は前のテキストボックスに飛ばす
        /// Spaceの時は次のテキストボックスに飛ばす
        /// リスト表示なら移動移動は次のTabIndexのコントロールに移動
        /// ドロップアウトリストなら次のコントロールに移動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt4_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Last octet box. Delete in an empty box and Space in a filled one move forward only
            // while the port box is shown. With the port hidden, Space passes on and is then
            // rejected by TextBox_PreviewTextInput. Backspace in an empty box always moves back.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (IsPortShow)
                {
                    if (e.Key == Key.Delete)
                    {
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                }
                if (e.Key == Key.Back)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
            else
            {
                if (e.Key == Key.Space)
                {
                    if (IsPortShow)
                    {
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Port用KeyDownイベント
        /// SpaceもDelも関係無いが、Delと呼応した動きを適用させた
        /// Backの時は前のテキストボックスに飛ばす
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The port box reacts only to Backspace in an empty box, stepping back to the previous
            // control.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (e.Key == Key.Back)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
        }



        //////////////// keyup


        /// <summary>
        /// txt1用KeyUpイベント
        /// テキストボックスが空白だった場合かつ右の矢印キーが押されたとき次のテキストボックスに飛ばす
        /// 空文字じゃない場合かつ"."が押された時次のテキストボックスに飛ばす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt1_KeyUp(object sender, KeyEventArgs e)
        {
            // Key-up navigation for txt1. Right in an empty box moves forward, and a period from
            // the main keyboard or the numeric pad moves forward from a filled box. The dot itself
            // never enters the box, because TextBox_PreviewTextInput rejects it, so only the focus
            // move remains.
            TextBox tb = sender as TextBox;
            // KeyUp runs after the key's edit has been applied, so the text checked here already
            // reflects it.
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (e.Key == Key.Right)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else
            {
                if(e.Key == Key.Decimal||e.Key == Key.OemPeriod)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// txt2用KeyUpイベント
        /// テキストボックスが空白だった場合かつ右の矢印キーが押されたとき次のテキストボックスに飛ばす
        /// テキストボックスが空白だった場合かつ左の矢印キーが押されたとき前のテキストボックスに飛ばす
        /// 空文字じゃない場合かつ"."が押された時次のテキストボックスに飛ばす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt2_KeyUp(object sender, KeyEventArgs e)
        {
            // Same as txt1_KeyUp, plus Left in an empty box, which moves back to the previous box.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (e.Key == Key.Right)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                if (e.Key == Key.Left)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
            else
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// txt3用KeyUpイベント
        /// テキストボックスが空白だった場合かつ右の矢印キーが押されたとき次のテキストボックスに飛ばす
        /// テキストボックスが空白だった場合かつ左の矢印キーが押されたとき前のテキストボックスに飛ばす
        /// 空文字じゃない場合かつ"."が押された時次のテキストボックスに飛ばす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt3_KeyUp(object sender, KeyEventArgs e)
        {
            // Identical to txt2_KeyUp, for the third box.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (e.Key == Key.Right)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                if (e.Key == Key.Left)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
            else
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// txt4用KeyUpイベント
        /// テキストボックスが空白だった場合かつ右の矢印キーが押されたとき次のテキストボックスに飛ばす
        /// テキストボックスが空白だった場合かつ左の矢印キーが押されたとき前のテキストボックスに飛ばす
        /// 空文字じゃない場合かつ"."が押された時次のテキストボックスに飛ばす
        /// リスト表示なら移動移動は次のTabIndexのコントロールに移動
        /// ドロップアウトリストなら次のコントロールに移動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt4_KeyUp(object sender, KeyEventArgs e)
        {
            // Right in an empty box and the period keys in a filled box move forward only while
            // the port box is shown. Left in an empty box always moves back.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (IsPortShow)
                {
                    if (e.Key == Key.Right)
                    {
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                if (e.Key == Key.Left)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
            else
            {
                if (IsPortShow)
                {
                    if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                    {
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
            }
        }

        /// <summary>
        /// Port用KeyUpイベント
        /// テキストボックスが空白だった場合かつ左の矢印キーが押されたとき前のテキストボックスに飛ばす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_KeyUp(object sender, KeyEventArgs e)
        {
            // Left in an empty port box moves back to the previous control; no other key is acted
            // on.
            TextBox tb = sender as TextBox;
            if (string.IsNullOrEmpty(tb.Text))
            {
                if (e.Key == Key.Left)
                {
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
        }
    }
}
