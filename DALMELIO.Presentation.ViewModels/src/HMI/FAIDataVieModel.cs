/*
 * Presents one FAIData record for display. The constructor hands the record to InitByFAIData,
 * which copies its identity, judgement fields and flags. InitByFAIData also converts each numeric
 * field from whatever boxed type it arrives in to a double rounded to the requested number of
 * decimal places. It can be called again on an existing instance to refresh it, raising
 * PropertyChanged for every field it sets. Values that cannot be converted become NaN instead of
 * throwing.
 */
using System;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// 不合格信息实体类
    /// </summary>
    public class FAIDataVieModel : ViewModel
    {
        /// <summary>
        /// Not filled from FAIData, so InitByFAIData leaves it unchanged and a new instance starts
        /// with it false.
        /// </summary>
        private bool isPinned;
        public bool IsPinned
        {
            get { return isPinned; }
            set
            {
                // The setters in this class have no equality check, so each assignment raises
                // PropertyChanged even when the value is the same.
                isPinned = value;
                RaisePropertyChanged(nameof(IsPinned));
            }
        }

        private string _id;
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                RaisePropertyChanged("ID");
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private bool _isNumber;
        public bool IsNumber
        {
            get
            {
                return _isNumber;
            }
            set
            {
                _isNumber = value;
                RaisePropertyChanged("IsNumber");
            }
        }

        private bool _enabledForJudgement = false;
        public bool EnabledForJudgement
        {
            get
            {
                return _enabledForJudgement;
            }
            set
            {
                _enabledForJudgement = value;
                RaisePropertyChanged("EnabledForJudgement");
            }
        }

        private double _measuredValue_o;
        public double MeasuredValue_o
        {
            get
            {
                return _measuredValue_o;
            }
            set
            {
                _measuredValue_o = value;
                RaisePropertyChanged("MeasuredValue_o");
            }
        }

        private double _standardValue_o;
        public double StandardValue_o
        {
            get
            {
                return _standardValue_o;
            }
            set
            {
                _standardValue_o = value;
                RaisePropertyChanged("StandardValue_o");
            }
        }

        private double _upperToleranceValue_o;
        public double UpperToleranceValue_o
        {
            get
            {
                return _upperToleranceValue_o;
            }
            set
            {
                _upperToleranceValue_o = value;
                RaisePropertyChanged("UpperToleranceValue_o");
            }
        }

        private double _downToleranceValue_o;
        public double DownToleranceValue_o
        {
            get
            {
                return _downToleranceValue_o;
            }
            set
            {
                _downToleranceValue_o = value;
                RaisePropertyChanged("DownToleranceValue_o");
            }
        }

        private bool _judgementResult;
        public bool JudgementResult
        {
            get
            {
                return _judgementResult;
            }
            set
            {
                _judgementResult = value;
                RaisePropertyChanged("JudgementResult");
            }
        }

        private string _judgementResultStr;
        public string JudgementResultStr
        {
            get
            {
                return _judgementResultStr;
            }
            set
            {
                _judgementResultStr = value;
                RaisePropertyChanged("JudgementResultStr");
            }
        }

        private double _diffrenceValue;
        public double DiffrenceValue
        {
            get
            {
                return _diffrenceValue;
            }
            set
            {
                _diffrenceValue = value;
                RaisePropertyChanged("DiffrenceValue");
            }
        }

        private double _caculatedValue;
        public double CaculatedValue
        {
            get
            {
                return _caculatedValue;
            }
            set
            {
                _caculatedValue = value;
                RaisePropertyChanged("CaculatedValue");
            }
        }

        public FAIDataVieModel(FAIData fAIData, int decimalPlaces)
        {
            InitByFAIData(fAIData, decimalPlaces);
        }

        public void InitByFAIData(FAIData fAIData, int decimalPlaces)
        {
            // A null record returns early, leaving every property at its previous value, or at the
            // type defaults when called from the constructor.
            if (fAIData == null)
                return;
            ID = fAIData.ID;
            Name = fAIData.Name;
            IsNumber = fAIData.IsNumber;
            EnabledForJudgement = fAIData.EnabledForJudgement;
            // decimalPlaces goes straight to Math.Round for any value that is not NaN. Math.Round
            // throws ArgumentOutOfRangeException outside 0 to 15, so the caller must keep
            // decimalPlaces in that range.
            MeasuredValue_o = ObjectToDoubleWithDecimalPlaces(fAIData.MeasuredValue_o, decimalPlaces);
            StandardValue_o = ObjectToDoubleWithDecimalPlaces(fAIData.StandardValue_o, decimalPlaces);
            UpperToleranceValue_o = ObjectToDoubleWithDecimalPlaces(fAIData.UpperToleranceValue_o, decimalPlaces);
            DownToleranceValue_o = ObjectToDoubleWithDecimalPlaces(fAIData.DownToleranceValue_o, decimalPlaces);
            JudgementResult = fAIData.JudgementResult;
            JudgementResultStr = fAIData.JudgementResultStr;
            DiffrenceValue = ObjectToDoubleWithDecimalPlaces(fAIData.DiffrenceValue, decimalPlaces);
            CaculatedValue = ObjectToDoubleWithDecimalPlaces(fAIData.CaculatedValue, decimalPlaces);
        }

        /// <summary>
        /// Converts a boxed number or a string to double. Only the exact boxed types double, int,
        /// short, long, float and decimal are recognised. Other types such as byte or uint, and
        /// null, fall through to NaN.
        /// </summary>
        private double ObjectToDoubleWithDecimalPlaces(Object val, int decimalPlaces)
        {
            double valDouble = 0;
            if (val is Double)
            {
                Double valDouble1 = (Double)(val);
                valDouble = valDouble1;
            }
            else if (val is int)
            {
                int valInt32 = (int)(val);
                valDouble = valInt32;
            }
            else if (val is Int16)
            {
                Int16 valInt16 = (Int16)(val);
                valDouble = valInt16;
            }
            else if (val is Int64)
            {
                Int64 valInt64 = (Int64)(val);
                valDouble = valInt64;
            }
            else if (val is Single)
            {
                Single valsingle = (Single)(val);
                valDouble = valsingle;
            }
            else if (val is decimal)
            {
                decimal valdecimal = (decimal)(val);
                valDouble = (double)(valdecimal);
            }
            else if (val is string)
            {
                string valStr = val as string;

                // double.TryParse uses the current culture, so whether "3,5" or "3.5" parses
                // depends on the machine's settings. A string that does not parse gives NaN.
                if (double.TryParse(valStr, out double result))
                {
                    valDouble = result;
                }
                else
                {
                    valDouble = double.NaN;
                }
            }
            else
            {
                valDouble = double.NaN;
            }

            // NaN skips rounding and is returned as is. Math.Round rounds halves to even by
            // default: 3.14159 with 2 places gives 3.14, and 0.125 with 2 places gives 0.12, not
            // 0.13.
            if (!double.IsNaN(valDouble))
            {
                valDouble = Math.Round(valDouble, decimalPlaces);
            }

            return valDouble;
        }
    }
}
