/*
 * Pings a user-entered host over and over, shows each result in a status box and counts changes
 * between reachable and unreachable. The button toggles monitoring, with txtIP's Enabled flag
 * serving as the running/stopped state. A one-shot timer is re-armed 200 ms after each ping
 * finishes, so the next ping is scheduled only after the previous one returns. Each start, stop
 * and ping result is appended to a daily log file.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;

namespace TestPing
{
    public partial class Form1 : Form
    {
        System.Threading.Timer mReConnect;
        Ping p1 = new Ping();
        long okCount = 0;
        long ngCoun = 0;
        bool isOK = true;
        string mIP = "";

        public Form1()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            mIP = txtIP.Text;
            // An enabled text box means monitoring is stopped; the flag is flipped at the end of
            // this handler.
            if (txtIP.Enabled)
            {
                okCount = 0;
                ngCoun = 0;
                if (mReConnect == null)
                {
                    // Due time 0 and period -1 make the timer fire once right away; timer1_Tick
                    // then schedules the next run.
                    mReConnect = new System.Threading.Timer(new TimerCallback((o) => timer1_Tick()), null, 0, -1);
                }
                else
                {
                    mReConnect.Change(0, -1);
                }
                WriteLog("开始检查网络");
                button1.Text = "停止检查网络";

            }
            else
            {
                mReConnect.Change(-1, -1);
                WriteLog("停止检查网络");
                button1.Text = "开始检查网络";
                button1.ForeColor = Color.Black;
            }

            txtIP.Enabled = !txtIP.Enabled;
        }
        void timer1_Tick()
        {
            PingReply pr=null;
            tbmsg.Invoke(new Action(() =>
            {
                tbmsg.Text = "检查网络";
                tbmsg.ForeColor = Color.Black;
            }));
            try
            {
                // Any exception, such as an unresolvable host, leaves pr null, and it is handled
                // as a failure with a 400 ms timeout.
                pr = p1.Send(mIP, 400);
            }
            catch
            {

            }
            if(pr!=null && pr.Status == IPStatus.Success)
            {
                WriteLog("Ping IP:"+mIP+",网络畅通");
                tbmsg.Invoke(new Action(() =>
                {
                    tbmsg.Text = "网络畅通";
                    tbmsg.ForeColor = Color.Green;
                }));
                // The counters count transitions, not pings. Because isOK starts true, the
                // sequence success, fail, fail, success gives OK:1 NG:1.
                if (!isOK) okCount++;
                isOK = true;
            }
            else
            {
                WriteLog("Ping IP"+mIP+",网络不通");
                tbmsg.Invoke(new Action(() =>
                {
                    tbmsg.Text = "网络不通";
                    tbmsg.ForeColor = Color.Red;
                }));
                if (isOK) ngCoun++;
                isOK = false;
            }
            this.Invoke(new Action(()=> {
                this.Text = "OK:" + okCount.ToString() + " NG:" + ngCoun.ToString();
            }));
            // The next ping is scheduled only while monitoring is on.
            if (!txtIP.Enabled)
            {
                mReConnect.Change(200, -1);
            }
        }

        void WriteLog(string msg)
        {
            string fileName;
            fileName = DateTime.Now.Date.ToString("yyyy-MM-dd");
            // FileMode.Append creates the day's file in the startup folder if it is missing.
            using (System.IO.FileStream fs = new System.IO.FileStream(System.Windows.Forms.Application.StartupPath + "\\" + fileName + ".txt", System.IO.FileMode.Append))
            {
                using (System.IO.StreamWriter wr = new System.IO.StreamWriter(fs))
                {
                    wr.WriteLine(DateTime.Now.ToString("yyy-MM-dd HH:mm:ss") + ":" + msg);
                }
            }
        }
    }
}
