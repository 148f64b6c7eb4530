using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TestPing.Tests
{
    public class Form1Tests
    {
        static T Field<T>(Form1 form, string name) =>
            (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        static void Click(Form1 form) =>
            typeof(Form1).GetMethod("button1_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { form, EventArgs.Empty });

        static bool PumpUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 15000) Application.DoEvents();
            return done();
        }

        static (string status, Color color, string title) Run(string address)
        {
            using (var form = new Form1())
            {
                form.Show();
                var status = Field<RichTextBox>(form, "tbmsg");
                Field<RichTextBox>(form, "txtIP").Text = address;
                Click(form);
                Assert.True(PumpUntil(() => form.Text.StartsWith("OK:")));
                var result = (status.Text, status.ForeColor, form.Text);
                Click(form);
                Assert.True(Field<RichTextBox>(form, "txtIP").Enabled);
                Assert.Equal("开始检查网络", Field<Button>(form, "button1").Text);
                return result;
            }
        }

        [Fact]
        public void PingingLoopbackShowsReachableAndLogsTheDay()
        {
            var log = Application.StartupPath + "\\" + DateTime.Now.Date.ToString("yyyy-MM-dd") + ".txt";
            var (status, color, title) = Run("127.0.0.1");
            Assert.Equal("网络畅通", status);
            Assert.Equal(Color.Green, color);
            Assert.Equal("OK:0 NG:0", title);
            var text = File.ReadAllText(log);
            Assert.Contains("开始检查网络", text);
            Assert.Contains("Ping IP:127.0.0.1,网络畅通", text);
            Assert.Contains("停止检查网络", text);
        }

        [Fact]
        public void MistypedAddressShowsUnreachableAndCountsADrop()
        {
            var (status, color, title) = Run("256.1.1.1");
            Assert.Equal("网络不通", status);
            Assert.Equal(Color.Red, color);
            Assert.Equal("OK:0 NG:1", title);
        }
    }
}
