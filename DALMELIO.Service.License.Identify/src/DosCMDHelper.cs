/*
 * Runs one command through a hidden cmd.exe and returns the text it wrote to standard output;
 * commands longer than 8191 characters are not run and return an error string instead.
 */
using System.Diagnostics;


namespace DALMELIO.Service.License.Identify
{
    class DosCMDHelper
    {
        public static string ExecuteCMD(string cmd)
        {
            string result = string.Empty;
            if(cmd.Length > 8191)
            {
                return result = "error: The command length should be less than 8191.";
            }
            Process process = new Process();
            process.StartInfo.FileName = "cmd.exe";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardInput = true; //使用输入流
            process.StartInfo.RedirectStandardOutput = true; //使用输出流
            process.StartInfo.RedirectStandardError = true;//使用错误流
            process.StartInfo.CreateNoWindow = true;
            process.Start();

            process.StandardInput.WriteLine(cmd);
            // Sending exit ends the cmd.exe session, so ReadToEnd below can reach the end of the
            // stream instead of waiting for more input.
            process.StandardInput.WriteLine("exit");
            process.StandardInput.AutoFlush = true;
            result = process.StandardOutput.ReadToEnd();
            process.Close();
            return result;
        }
    }
}
