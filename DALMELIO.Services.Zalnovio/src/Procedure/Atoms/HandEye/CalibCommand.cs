/*
 * Wraps a comma-separated calibration command of at least eight fields and reads each field by its
 * position. The constructor strips NUL characters and outer whitespace, then rejects commands with
 * fewer than eight fields. Getters split the string again on every access. The X, Y and R setters
 * rebuild the string from the first eight fields. The mirror and kind flags compare the third
 * field with the control constants, and equality is the exact normalized string.
 */
using System;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    public class CalibCommand : ICalibCommand
    {
        public const string HeadControl = "Calib";
        public const string StartControl = "SC";
        public const string SubCameraCheckerboardControl = "HBF";
        public const string MainCameraCheckerboardControl = "HBM";
        public const string MainCameraFixedNPointControl = "HNM";
        public const string MainCameraMotionNPointControl = "HNMM";
        public const string MainCameraXNPointControl = "HNMX";
        public const string MainCameraYNPointControl = "HNMY";
        public const string MainCameraRNPointControl = "HNMR";
        public const string MainCameraXYNPointControl = "HNMXY";
        public const string MainCameraXRNPointControl = "HNMXR";
        public const string MainCameraYRNPointControl = "HNMYR";
        public const string MainCameraXYRNPointControl = "HNMXYR";
        public const string MainCameraNPointEndControl = "HNME";
        public const string EndControl = "EC";
        public const string TrainControl = "TRAIN";
        public const string StartPoint = "1";
        public CalibCommand(string command)
        {
            // NUL characters are removed anywhere in the string, but Trim only removes whitespace
            // at the two ends; a null argument throws before validation.
            Command = command.Replace("\0", string.Empty).Trim();
            if (!CheckCommand())
            {
                throw new Exception(TranslateHelper.Translate("Atom.Calibration.CommandFormatIncorrect"));
            }
        }

        public string Command { get; private set; }

        /// <summary>
        /// Drops the first two fields, e.g. "Calib,1,HNM,0,1,10.5,2,0" gives "HNM,0,1,10.5,2,0".
        /// </summary>
        public string ControlCommand => Control + "," + Index + "," + P + "," + X + "," + Y + "," + R;

        /// <summary>
        /// Each field is trimmed on its own, so "Calib , 1" still reads as "Calib" and "1".
        /// </summary>
        public string Head => Command.Split(',')[0].Trim();//命令头

        public string N => Command.Split(',')[1].Trim();//工位号

        public string Control => Command.Split(',')[2].Trim();//命令字

        public string Index => Command.Split(',')[3].Trim();

        public string P => Command.Split(',')[4].Trim();//P序号

        public string X
        {
            get => Command.Split(',')[5].Trim();//X值
            // Rebuilding from the first eight trimmed fields drops any ninth or later field and
            // the spaces around the others; the other values are read from the old string before
            // it is replaced.
            set => Command = Head + "," + N + "," + Control + "," + Index + "," + P + "," + value + "," + Y + "," + R;
        }

        public string Y
        {
            get => Command.Split(',')[6].Trim();//Y值
            set => Command = Head + "," + N + "," + Control + "," + Index + "," + P + "," + X + "," + value + "," + R;
        }

        public string R
        {
            get => Command.Split(',')[7].Trim();//R值
            set => Command = Head + "," + N + "," + Control + "," + Index + "," + P + "," + X + "," + Y + "," + value;
        }

        /// <summary>
        /// The motion N-point control sets all three mirror flags, the fixed N-point control sets
        /// none, and each combined control sets the flag of every axis letter it contains.
        /// </summary>
        public bool NeedMirrorX => Control == MainCameraXNPointControl ||
                                   Control == MainCameraXYNPointControl ||
                                   Control == MainCameraXRNPointControl ||
                                   Control == MainCameraXYRNPointControl ||
                                   Control == MainCameraMotionNPointControl;

        public bool NeedMirrorY => Control == MainCameraYNPointControl ||
                                   Control == MainCameraXYNPointControl ||
                                   Control == MainCameraYRNPointControl ||
                                   Control == MainCameraXYRNPointControl ||
                                   Control == MainCameraMotionNPointControl;

        public bool NeedMirrorR => Control == MainCameraRNPointControl ||
                                   Control == MainCameraXRNPointControl ||
                                   Control == MainCameraYRNPointControl ||
                                   Control == MainCameraXYRNPointControl ||
                                   Control == MainCameraMotionNPointControl;

        /// <summary>
        /// The N-point end control is not counted as an N-point command.
        /// </summary>
        public bool IsNPointCommand => Control == MainCameraFixedNPointControl ||
            Control == MainCameraMotionNPointControl ||
            Control == MainCameraXNPointControl ||
            Control == MainCameraYNPointControl ||
            Control == MainCameraRNPointControl ||
            Control == MainCameraXYNPointControl ||
            Control == MainCameraXRNPointControl ||
            Control == MainCameraYRNPointControl ||
            Control == MainCameraXYRNPointControl;

        public bool IsCheckerboardCommand => Control == SubCameraCheckerboardControl || Control == MainCameraCheckerboardControl;

        public override bool Equals(object obj)
        {
            CalibCommand cc = obj as CalibCommand;
            if (cc == null)
            {
                return false;
            }
            // The comparison is ordinal and case-sensitive, and GetHashCode uses the same string,
            // so equal commands hash alike.
            return Command == cc.Command;
        }

        public override int GetHashCode()
        {
            return Command.GetHashCode();
        }

        public static bool operator ==(CalibCommand me, CalibCommand other)
        {
            // The static object.Equals returns true when both are null and false when only one is
            // null; otherwise it calls the override above.
            return Equals(me, other);
        }

        public static bool operator !=(CalibCommand me, CalibCommand other)
        {
            return !Equals(me, other);
        }

        public override string ToString()
        {
            return Command;
        }

        /// <summary>
        /// For "Calib,1,SC,0,1,0,0,0" the reply is "rCalib,1,SC,OK", or "…,NG" when the step
        /// failed; index, P and values are not echoed.
        /// </summary>
        public string ToReturnCommand(bool isSucceed = false)
        {
            var result = isSucceed ? "OK" : "NG";
            return "r" + Head + "," + N + "," + Control + "," + result;
        }

        private bool CheckCommand()
        {
            try
            {
                // Any non-null string splits without throwing, so this is purely a count:
                // "Calib,1,SC" has 3 fields and fails, and the constructor then throws the
                // translated format error.
                if (Command.Split(',').Length >= 8)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
