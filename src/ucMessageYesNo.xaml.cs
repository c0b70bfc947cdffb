/*
 * A yes/no panel driven by key codes that the host passes in. The keys 1 and numpad 1 click Yes,
 * and 2 and numpad 2 click No. Left and Right move focus between the two buttons, and Enter or
 * Space clicks whichever one has focus. The close button counts as No.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CommManager
{
    /// <summary>
    /// ucMessageYesNo.xaml 的交互逻辑
    /// </summary>
    public partial class ucMessageYesNo : UserControl
    {
        public ucMessageYesNo()
        {
            InitializeComponent();
            this.btnYes.Focus();
        }

        /// <summary>
        /// Takes Windows Forms key codes, so the host forwards its key presses in that form; any
        /// other key is ignored.
        /// </summary>
        public void keyproc(System.Windows.Forms.Keys key)
        {
            switch (key)
            {
                case System.Windows.Forms.Keys.D1:
                case System.Windows.Forms.Keys.NumPad1:
                    PerformClick(this.btnYes);
                    break;
                case System.Windows.Forms.Keys.D2:
                case System.Windows.Forms.Keys.NumPad2:
                    PerformClick(this.btnNo);
                    break;
                case System.Windows.Forms.Keys.Left:
                    this.btnYes.Focus();
                    break;
                case System.Windows.Forms.Keys.Right:
                    this.btnNo.Focus();
                    break;
                case System.Windows.Forms.Keys.Return:
                case System.Windows.Forms.Keys.Space:
                    if (this.btnYes.IsFocused)
                        PerformClick(this.btnYes);
                    else if( this.btnNo.IsFocused)
                        PerformClick(this.btnNo);
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            PerformClick(this.btnNo);
        }

        /// <summary>
        /// Uses reflection to invoke the button's non-public OnClick, so the button raises its
        /// Click event as if it had been pressed. Any exception is swallowed, and the click then
        /// has no effect.
        /// </summary>
        public static void PerformClick(Button button)
        {
            try
            {
                System.Reflection.MethodInfo mi = button.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (mi != null)
                {
                    mi.Invoke(button, null);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
