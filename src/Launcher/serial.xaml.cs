/*
 * Collects a player name and a serial split across four text boxes, checks their lengths, and
 * sends them for authentication. Validate only writes the first failing rule to the error label.
 * Registration therefore repeats the same checks before calling
 * swig.Serial.AuthWithSerialFromTool, then shows one message per result code and closes the window
 * on success.
 */
using System.Windows;
using System.Windows.Controls;

namespace Launcher
{
    /// <summary>
    /// serial.xaml の相互作用ロジック
    /// </summary>
    public partial class Serial : Window
    {
        /// <summary>
        /// Defaults to true so the caller reads any close other than a successful registration as a
        /// cancellation.
        /// </summary>
        public bool IsCanceled = true;
        public bool IsOK;

        public Serial()
        {
            InitializeComponent();
        }

        private void btn_register_Click(object sender, RoutedEventArgs e)
        {
            Registration();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            IsCanceled = true;
            Close();
        }

        private void btn_dorsarex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.circle.example/");
            }
            catch
            {
            }
        }

        private void Validate()
        {
            // Rules are checked in order and only the first failure is shown; a nine-character
            // name reports the length message even if the serial boxes are also wrong.
            if (8 < txt_name.Text.Length)
            {
                txt_error.Content = "プレイヤー名は8文字以下でお願いします。";
                return;
            }
            if (txt_name.Text == "")
            {
                txt_error.Content = "プレイヤー名が未入力です。入力お願いします。";
                return;
            }
            if (txt_serial1.Text.Length != 4)
            {
                txt_error.Content = "シリアルの1項目の文字数が4文字ではありません。";
                return;
            }
            if (txt_serial2.Text.Length != 4)
            {
                txt_error.Content = "シリアルの2項目の文字数が4文字ではありません。";
                return;
            }
            if (txt_serial3.Text.Length != 4)
            {
                txt_error.Content = "シリアルの3項目の文字数が4文字ではありません。";
                return;
            }
            if (txt_serial4.Text.Length != 4)
            {
                txt_error.Content = "シリアルの4項目の文字数が4文字ではありません。";
                return;
            }
            // Clearing the label when every rule passes removes a message left from an earlier
            // attempt.
            txt_error.Content = "";
        }

        private void Registration()
        {
            // validation
            Validate();
            if (txt_name.Text == string.Empty || txt_name.Text.Length > 8) return;
            if (txt_serial1.Text.Length != 4) return;
            if (txt_serial2.Text.Length != 4) return;
            if (txt_serial3.Text.Length != 4) return;
            if (txt_serial4.Text.Length != 4) return;

            var name = txt_name.Text;

            // The four fields are joined without separators, so "ABCD", "EFGH", "IJKL" and "MNOP"
            // become one 16-character string.
            var error = swig.Serial.AuthWithSerialFromTool(txt_serial1.Text + txt_serial2.Text + txt_serial3.Text + txt_serial4.Text, name);

            if (error == swig.SerialErrorCode.OK)
            {
                MessageBox.Show("シリアルの認証に成功しました。");
                // Main reads IsCanceled after ShowDialog, so clearing it here lets startup
                // continue to the main window.
                IsCanceled = false;
                IsOK = true;
                Close();
            }
            else if (error == swig.SerialErrorCode.Locked)
            {
                MessageBox.Show("シリアルがロックされています。Dorsarexに問い合わせてください。");
            }
            else if (error == swig.SerialErrorCode.NotFound)
            {
                MessageBox.Show("シリアルが見つかりません。");
            }
            else if (error == swig.SerialErrorCode.FailedToParseLib)
            {
                MessageBox.Show("通信内容に異常があります。ウイルス対策ソフトやファイヤーウォールをチェックしてください。");
            }
            else if (error == swig.SerialErrorCode.FailedToSaveToken)
            {
                MessageBox.Show("Serial.datの保存に失敗しました。ファイルが書き込みできるか確認をお願いします。");
            }
            else
            {
                // FailedToInitLib, FailedToExecLib, FailedToSaveName and any value outside the
                // enum all end up in this generic message.
                MessageBox.Show("通信に問題が発生しています。ウイルス対策ソフトや接続をチェックしてください。");
            }
        }
    }
}
