using System.Diagnostics;
namespace ProcessExecution
{
    internal class CommandRunner
    {
        public static string RunCommand(string argument)
        {
            string returnValue = string.Empty;

            // Arguments longer than short.MaxValue/4 (8191 characters) are refused, and this
            // message is returned in place of output.
            if (argument.Length > (short.MaxValue / 4))
            {
                return returnValue = "Commamd line appear argument incorrectly!";
            }

            Process process = new Process();
            process.StartInfo.FileName = "cmd.exe";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.CreateNoWindow = true;
            process.Start();

            // The command goes through cmd's standard input, followed by exit so that ReadToEnd
            // can finish. The returned text also includes cmd's own banner and prompt echo.
            process.StandardInput.WriteLine(argument);
            process.StandardInput.WriteLine("exit");
            process.StandardInput.AutoFlush = true;
            returnValue = process.StandardOutput.ReadToEnd();

            process.Close();
            return returnValue;
        }

    }
}
