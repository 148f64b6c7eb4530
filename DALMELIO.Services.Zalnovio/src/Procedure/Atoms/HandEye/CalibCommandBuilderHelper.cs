/*
 * Builds the comma-separated calibration command strings that begin with "Calib" and holds a table
 * of help entries that describe them. Every generator returns eight fields: the literal "Calib",
 * the n value, a mode token, then c, p, x, y and r. A mode that does not use a slot gets "0"
 * there. The static constructor runs bracketed placeholders such as "[N]" through those same
 * generators, wraps each result in a CalibCommand, and stores a CommandTip under that command's
 * Control value. Because of this, the help text and its example match the format the generators
 * emit. All user-facing wording goes through Translate.
 */
using System.Collections.Generic;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    public static class CalibCommandBuilderHelper
    {
        /// <summary>
        /// The static constructor fills this with fourteen entries keyed by CalibCommand.Control,
        /// and TRAIN is not among them. The field is public and writable, so other code can replace
        /// or change the table after initialization.
        /// </summary>
        public static Dictionary<string, CommandTip> CommandTips;

        /// <summary>
        /// Runs before the first use of any member of this class. Text is translated only here, so
        /// the stored tips keep whatever TranslateHelper returned at that moment. Dictionary.Add
        /// throws on a repeated key, so if two generated commands ever report the same Control
        /// value, this constructor fails and every later use of the class throws
        /// TypeInitializationException.
        /// </summary>
        static CalibCommandBuilderHelper()
        {
            // Created here, before any Add call, so the fourteen entries below go into a new,
            // empty table when the type initializes.
            CommandTips = new Dictionary<string, CommandTip>();
            // Each block follows the same pattern. The Command shows the shape built from
            // placeholders, and the example after TipEg comes from the same generator with sample
            // values, here "Calib,1,SC,0,0,0,0,0". Tip lines are joined with "\r\n", and a blank
            // line sets off the example. ReturnCommand shows both replies, from
            // ToReturnCommand(true) after TipOK and ToReturnCommand(false) after TipNG.
            var command = new CalibCommand(GenerateStartCommand("[N]", "0"));
            var tip = new CommandTip
            {
                Title = Translate("TipStartCalib"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipCalib") + "\r\n" + Translate("TipN") + "\r\n" + Translate("TipSC") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateStartCommand("1", "0"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            // The key is whatever CalibCommand reports as Control for the generated placeholder
            // string, not a literal written in this class.
            CommandTips.Add(command.Control, tip);

            // The example renders as "Calib,1,HBF,1,0,200.5,30.5,30". The p slot is fixed at 0 for
            // this mode, which is why its tip has no TipP line.
            command = new CalibCommand(GenerateSubCameraCommand("[N]", "[C]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibSubCamera"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHBF") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateSubCameraCommand("1", "1", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            // Same field layout as the sub-camera entry with mode token HBM, giving
            // "Calib,1,HBM,1,0,200.5,30.5,30". The tip swaps TipHBF for TipHBM.
            command = new CalibCommand(GenerateMainCameraCheckerboardCommand("[N]", "[C]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCamera"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHBM") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraCheckerboardCommand("1", "1", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            // From here through the XYR entry, the commands carry a point value in the fifth
            // field, so their tips add the TipP line. This example gives
            // "Calib,1,HNM,1,5,200.5,30.5,30".
            command = new CalibCommand(GenerateMainCameraFixedNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(Fixed)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNM") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraFixedNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            // Identical layout with mode token HNMM, giving "Calib,1,HNMM,1,5,200.5,30.5,30" for
            // the sample values.
            command = new CalibCommand(GenerateMainCameraMotionNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(Motion)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMM") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraMotionNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            // The X and Y entries use GenerateMainCameraXNPointCommand and
            // GenerateMainCameraYNPointCommand. The R and combined-axis entries that follow use
            // the Other generators.
            command = new CalibCommand(GenerateMainCameraXNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(X)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMX") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraXNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            command = new CalibCommand(GenerateMainCameraYNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(Y)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMY") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraYNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            // The R, XY, XR, YR and XYR entries each use the matching Other generator, whose mode
            // token is HNM followed by the axis letters. For example, the XY entry's sample is
            // "Calib,1,HNMXY,1,5,200.5,30.5,30".
            command = new CalibCommand(GenerateMainCameraOtherRNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(R)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMR") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraOtherRNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            command = new CalibCommand(GenerateMainCameraOtherXYNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(XY)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMXY") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraOtherXYNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            command = new CalibCommand(GenerateMainCameraOtherXRNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(XR)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMXR") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraOtherXRNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            command = new CalibCommand(GenerateMainCameraOtherYRNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(YR)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMYR") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraOtherYRNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            command = new CalibCommand(GenerateMainCameraOtherXYRNPointCommand("[N]", "[C]", "[P]", "[X]", "[Y]", "[R]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPoint(XYR)"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNMXYR") + "\r\n" + Translate("TipC") + "\r\n" + Translate("TipP") + "\r\n" + Translate("TipXYR") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraOtherXYRNPointCommand("1", "1", "5", "200.5", "30.5", "30"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            // This command takes only n and c and gives "Calib,1,HNME,1,0,0,0,0", so its tip lists
            // TipC but no P or XYR lines.
            command = new CalibCommand(GenerateMainCameraNPointEndCommand("[N]", "[C]"));
            tip = new CommandTip
            {
                Title = Translate("TipCalibMainCameraNPointEnd"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipHNME") + "\r\n" + Translate("TipC") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateMainCameraNPointEndCommand("1", "1"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);

            // The example renders as "Calib,1,EC,0,0,0,0,0". As with the start entry, every field
            // after the mode token is 0, and the tip has only the TipEC line before it.
            command = new CalibCommand(GenerateEndCommand("[N]", "0"));
            tip = new CommandTip
            {
                Title = Translate("TipEndCalib"),
                Command = command.Command,
                ControlWord = command.Control,
                Tip = Translate("TipEC") + "\r\n\r\n" + Translate("TipEg") + " " + GenerateEndCommand("1", "0"),
                ReturnCommand = Translate("TipOK") + " " + command.ToReturnCommand(true) + "\r\n\r\n" + Translate("TipNG") + " " + command.ToReturnCommand(false),
            };
            CommandTips.Add(command.Control, tip);
        }

        /// <summary>
        /// Arguments in this and every other generator are interpolated as-is, with no escaping or
        /// checks. A value that contains a comma adds a field and shifts every later one out of
        /// place, and a null argument becomes an empty field.
        /// </summary>
        public static string GenerateStartCommand(string n, string g)
        {
            return $"Calib,{n},SC,0,0,0,0,0";
        }

        /// <summary>
        /// Fills c, x, y and r, with the p slot fixed at 0, so
        /// GenerateSubCameraCommand("1","1","200.5","30.5","30") returns
        /// "Calib,1,HBF,1,0,200.5,30.5,30".
        /// </summary>
        public static string GenerateSubCameraCommand(string n, string c, string x, string y, string r)
        {
            return $"Calib,{n},HBF,{c},0,{x},{y},{r}";
        }

        public static string GenerateMainCameraCheckerboardCommand(string n, string c, string x, string y, string r)
        {
            return $"Calib,{n},HBM,{c},0,{x},{y},{r}";
        }

        /// <summary>
        /// Every N-point generator from here through GenerateMainCameraOtherNoneNPointCommand takes
        /// its arguments in the order n, c, p, x, y, r and fills all eight fields. They differ only
        /// in the mode token after n.
        /// </summary>
        public static string GenerateMainCameraFixedNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNM,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraMotionNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMM,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraXNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMX,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraYNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMY,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherXNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMX,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherYNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMY,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherRNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMR,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherXYNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMXY,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherXRNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMXR,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherYRNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMYR,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherXYRNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNMXYR,{c},{p},{x},{y},{r}";
        }

        public static string GenerateMainCameraOtherNoneNPointCommand(string n, string c, string p, string x, string y, string r)
        {
            return $"Calib,{n},HNM,{c},{p},{x},{y},{r}";
        }

        /// <summary>
        /// Only n and c are taken, and the p, x, y and r slots are fixed at 0.
        /// </summary>
        public static string GenerateMainCameraNPointEndCommand(string n, string c)
        {
            return $"Calib,{n},HNME,{c},0,0,0,0";
        }

        public static string GenerateEndCommand(string n, string g)
        {
            return $"Calib,{n},EC,0,0,0,0,0";
        }

        /// <summary>
        /// TRAIN has no entry in CommandTips, so this class provides no help text for it. The
        /// output is "Calib,&lt;n&gt;,TRAIN,&lt;c&gt;,0,0,0,0".
        /// </summary>
        public static string GenerateTrainCommand(string n, string c)
        {
            return $"Calib,{n},TRAIN,{c},0,0,0,0";
        }

        /// <summary>
        /// Prefixes the short key with "Atom.Calibration." before the lookup, so Translate("TipOK")
        /// looks up "Atom.Calibration.TipOK". Callers in this class pass only the short key.
        /// </summary>
        public static string Translate(string key)
        {
            return TranslateHelper.Translate($"Atom.Calibration.{key}", true, false);
        }
    }
}
