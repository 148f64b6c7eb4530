/*
 * Holds one file entry for a list: its path, name, write time, build number and diff text.
 * OpenCommand opens Explorer with that file selected. IsContains lets the list be filtered by text
 * typed into it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;

public class DllInfos : ViewModel
{
    public DllInfos()
    {
        OpenCommand = new ButtonCommand("OpenCommand", OnOpenCommandExecuted,null, null);
    }
    public string FileName { get; set; }
    public string Name { get; set; }

    public DateTime LastWriteTime { get; set; }

    public string BuildNumber { get; set; }

    public string Diff { get; set; }

    public string Operation { get; set; }

    public ICommand OpenCommand { get; }
    private void OnOpenCommandExecuted(object obj)
    {
        // An empty or missing path makes the command do nothing, with no message.
        if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
        {
            // 打开文件位置
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = $"/select, \"{FileName}\""
            });
        }
    }

    /// <summary>
    /// A case-insensitive substring match against Name, then BuildNumber, then Diff; FileName and
    /// Operation are not searched. An empty or null filter matches every entry. For example, filter
    /// "abc" matches Name "LibABC.dll".
    /// </summary>
    public bool IsContains(string filter)
    {
        if (string.IsNullOrEmpty(filter))
            return true;

        bool isMatch = false;
        if (!string.IsNullOrEmpty(Name) && Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
            isMatch = true;
        else if (!string.IsNullOrEmpty(BuildNumber) && BuildNumber.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
            isMatch = true;
        else if (!string.IsNullOrEmpty(Diff) && Diff.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
            isMatch = true;

        return isMatch;
    }
}
