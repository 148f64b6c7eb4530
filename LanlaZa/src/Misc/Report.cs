/*
 * Records measure results into an in-memory EPPlus workbook, one row per FigureOut call. An "All"
 * sheet holds the frame number, the time and one value column per result. Each result also gets
 * its own sheet with nominal value, tolerances, value, unit, pass text and time. The workbook is
 * created on the first FigureOut after construction or after a save. Once MaxRecords rows are
 * filled, a statistics sheet is written and, with AutoSave on, the file is saved and the workbook
 * disposed, so the next call starts a new one with the row counter reset. The Save button, a
 * change of source and the setup of monitors also flush through SaveReport. RecordAllResults
 * selects either every system measure result or the module's own list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using LanlaZa.Framework;
using OfficeOpenXml;

namespace LanlaZa.Misc
{
    public class Report : ModuleBase
    {
        /// <summary>
        /// Row 1 holds headers on every sheet, so data starts on row 2.
        /// </summary>
        private const int mStartRow = 2;
        private ObservableCollection<MeasureResult> mMeasureResults;
        private bool mMeasureResultsVisible;
        private int mSave;
        private MSystem mSystem;
        private ExcelPackage mExcel;
        /// <summary>
        /// The next row to write on every data sheet. CreateExcel resets it to mStartRow.
        /// </summary>
        private int mCurrentRow;
        /// <summary>
        /// The frame number of the latest row written. It appears in the statistics sheet.
        /// </summary>
        private ulong mLastFrameNumber;
        /// <summary>
        /// The time of the latest FigureOut, or of construction, and the time used in the saved
        /// file name.
        /// </summary>
        private DateTime mDateTime;
        /// <summary>
        /// Keeps the statistics sheet from being written more than once per workbook. CreateExcel
        /// resets it.
        /// </summary>
        private bool mHasWriteStatistics;
        //===================
        //===Parameters===
        //===================
        private string mDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\LanlaZa\Report";
        [Setting(Type = SettingType.Directory, DisplayTitle = "LanlaZa.Directory")]
        public string Directory
        {
            get { return mDirectory; }
            set { Set(ref mDirectory, value); }
        }

        private bool mAutoSave = true;
        [Setting( DisplayTitle = "LanlaZa.AutoSave")]
        public bool AutoSave
        {
            get { return mAutoSave; }
            set { Set(ref mAutoSave, value); }
        }

        /// <summary>
        /// Rows written per workbook. With 1000, rows 2 to 1001 are filled, and the call that fills
        /// row 1001 then writes statistics.
        /// </summary>
        private int mMaxRecords = 1000;
        [Setting(DisplayTitle = "LanlaZa.MaxRecords")]
        public int MaxRecords
        {
            get { return mMaxRecords; }
            set { Set(ref mMaxRecords, value); }
        }

        private bool mRecordAllResults = true;
        [Setting(DisplayTitle = "LanlaZa.RecordAllResults")]
        public bool RecordAllResults
        {
            get { return mRecordAllResults; }
            set 
            {
                // Only on a change: the own list's visibility flips, and SetSourceUpdateMonitor
                // saves the current workbook before switching sources.
                if (Set(ref mRecordAllResults, value))
                {
                    MeasureResultsVisible = !mRecordAllResults;
                    SetSourceUpdateMonitor();
                }
            }
        }

        [Setting(Type = SettingType.MeasureResult, IsCollection=true, DisplayTitle = "LanlaZa.MeasureResults",
            BindingVisible = true, VisibleProperty = nameof(MeasureResultsVisible))]
        public ObservableCollection<MeasureResult> MeasureResults
        {
            get { return mMeasureResults; }
            set { Set(ref mMeasureResults, value); }
        }

        public bool MeasureResultsVisible
        {
            get { return mMeasureResultsVisible; }
            set { Set(ref mMeasureResultsVisible, value); }
        }

        /// <summary>
        /// A settings button that is not saved. Setting a value for which Set reports a change
        /// saves the current workbook, if one exists.
        /// </summary>
        [Setting(Type = SettingType.Button, DisplayTitle = "LanlaZa.Save", Save = SaveType.No)]
        public int Save
        {
            get { return mSave; }
            set
            {
                if (Set(ref mSave, value))
                {
                    SaveReport();
                }
            }
        }

        public Report()
        {
           Name = Language.Translate("LanlaZa.Misc.Report") + " " +Id;
            mSystem = MSystem.GetInstance();
            mDateTime = DateTime.Now;
            MeasureResults = new ObservableCollection<MeasureResult>();
            // The SaveReport inside this call returns at once, because no workbook exists yet.
            SetSourceUpdateMonitor();
            MeasureResults.CollectionChanged += MeasureResults_CollectionChanged;
        }

        private void CreateExcel()
        {
            // Per-result sheet headers. The timestamp is the eighth and last column, which the
            // date format below targets.
            var titles = new[]
            {
                 Language.Translate("LanlaZa.FrameNumber"),
                 Language.Translate("LanlaZa.NominalValueMm"),
                 Language.Translate("LanlaZa.LowerTolerenceMm"),
                 Language.Translate("LanlaZa.UpperTolerenceMm"),
                 Language.Translate("LanlaZa.Value"),
                 Language.Translate("LanlaZa.Unit"),
                 Language.Translate("LanlaZa.Pass"),
                 Language.Translate("LanlaZa.Timestamp"),
            };
            var titlesAllSheet = new[] { Language.Translate("LanlaZa.FrameNumber"), Language.Translate("LanlaZa.Timestamp") };

            // The source set is read once here. Its order fixes the value columns on the "All"
            // sheet: result i goes to column i + 3.
            var measureResults = RecordAllResults ? mSystem.MeasureResults : MeasureResults;

            mExcel = new ExcelPackage();

            var workbook = mExcel.Workbook;
            // The statistics sheet is added first and filled only when WriteStatisticSheet runs.
            workbook.Worksheets.Add(Language.Translate("LanlaZa.Statistics"));

            var worksheetAll = workbook.Worksheets.Add(Language.Translate("LanlaZa.All"));

            // style the header row of the "All" sheet
            var headRow = worksheetAll.Row(1);
            headRow.Style.Font.Size = 16;
            headRow.Style.Font.Bold = true;
            headRow.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            headRow.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(255, 24, 92, 133));
            headRow.Style.Font.Color.SetColor(Color.White);

            for (int i = 0; i < titlesAllSheet.Length; i++)
            {
                worksheetAll.Column(i + 1).Width = 20; // column width
                worksheetAll.Cells[1, i + 1].Value = titlesAllSheet[i];
            }
            // Column 2 holds the timestamp written by FigureOut.
            worksheetAll.Column(2).Style.Numberformat.Format = "YYYY/MM/DD hh:mm:ss"; // datatime column

            for (int i = 0; i < measureResults.Count; i++)
            {
                var measureResult = measureResults[i];

                worksheetAll.Column(i + titlesAllSheet.Length + 1).Width = 20;
                worksheetAll.Cells[1, i + titlesAllSheet.Length + 1].Value = measureResult.Name;
            }

            foreach (var measureResult in measureResults)
            {
                // A name that already has a sheet is skipped. This covers duplicate result names,
                // where the first one wins, and names equal to the "All" or statistics sheet
                // titles.
                if (workbook.Worksheets[measureResult.Name] != null)
                {
                    continue;
                }
                var worksheet = workbook.Worksheets.Add(measureResult.Name);

                var startRow = worksheet.Row(1);
                startRow.Style.Font.Size = 16;
                startRow.Style.Font.Bold = true;
                startRow.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                startRow.Style.Fill.BackgroundColor.SetColor(Color.DarkGray);
                startRow.Style.Font.Color.SetColor(Color.White);

                for (int i = 0; i < titles.Length; i++)
                {
                    worksheet.Column(i + 1).Width = 20; // column width
                    worksheet.Cells[1, i + 1].Value = titles[i];
                }
                worksheet.Column(titles.Length).Style.Numberformat.Format = "YYYY/MM/DD hh:mm:ss"; // datatime column
            }

            // Starts writing at the first data row of the new workbook.
            mCurrentRow = mStartRow;

            mHasWriteStatistics = false;
        }

        public override bool FigureOut()
        {
            // If the source set changes between workbook creation and this call, FigureOut still
            // looks up sheets and columns by name.
            var measureResults = RecordAllResults ? mSystem.MeasureResults : MeasureResults;

            if (mExcel == null)
            {
                CreateExcel();
            }

            mDateTime = DateTime.Now;
            var now = mDateTime;

            // Rows are written while mCurrentRow is below MaxRecords + 2. After the limit, if
            // AutoSave is off, later calls write nothing, and WriteStatisticSheet returns because
            // of its flag.
            if (mCurrentRow < MaxRecords + mStartRow)
            {
                // One frame number is read per row, shared by all sheets, and stored for the
                // statistics sheet.
                var frameNumber = mLastFrameNumber = MSystem.FrameNumber;
                // Counts results that found a sheet, giving the "All" column 3 + index. A result
                // with no sheet does not advance it.
                int index = 0;

                // "All"
                var worksheetAll = mExcel.Workbook.Worksheets[Language.Translate("LanlaZa.All")];
                if (worksheetAll != null)
                {
                    worksheetAll.Cells[mCurrentRow, 1].Value = frameNumber;
                    worksheetAll.Cells[mCurrentRow, 2].Value = now;
                }

                foreach (var measureResult in measureResults)
                {
                    var worksheet = mExcel.Workbook.Worksheets[measureResult.Name];
                    if (worksheet != null)
                    {
                        var value = Tools.CovertUnitFromMm(measureResult.Value, measureResult.Unit);
                        // A result whose name matches the "All" or statistics sheet resolves to
                        // that sheet. The per-result columns are left out so those sheets are not
                        // overwritten.
                        if (!string.Equals(worksheet.Name, Language.Translate("LanlaZa.All"), StringComparison.OrdinalIgnoreCase)
                            && !string.Equals(worksheet.Name, Language.Translate("LanlaZa.Statistics"), StringComparison.OrdinalIgnoreCase))
                        {
                            var column = 1;
                            worksheet.Cells[mCurrentRow, column++].Value = frameNumber;
                            worksheet.Cells[mCurrentRow, column++].Value = measureResult.NominalValue;
                            worksheet.Cells[mCurrentRow, column++].Value = measureResult.LowerTolerence;
                            worksheet.Cells[mCurrentRow, column++].Value = measureResult.UpperTolerence;
                            // The red font is applied to the value cell before the value is
                            // written.
                            if (!measureResult.Pass)
                            {
                                worksheet.Cells[mCurrentRow, column].Style.Font.Color.SetColor(Color.Red); // mark as red
                            }
                            worksheet.Cells[mCurrentRow, column++].Value = value;
                            worksheet.Cells[mCurrentRow, column++].Value = measureResult.Unit.ToString();
                            worksheet.Cells[mCurrentRow, column++].Value = measureResult.Pass ? Language.Translate("LanlaZa.Pass") : Language.Translate("LanlaZa.Fail");
                            worksheet.Cells[mCurrentRow, column++].Value = now;
                        }

                        // The value reaches the "All" sheet only when the header at that column
                        // still carries this result's name. This guards against reordering since
                        // the workbook was built.
                        if (worksheetAll != null && worksheetAll.Cells[1, 3 + index].Value.ToString() == measureResult.Name)
                        {
                            if (!measureResult.Pass)
                            {
                                worksheetAll.Cells[mCurrentRow, 3 + index].Style.Font.Color.SetColor(Color.Red); // mark as red
                            }
                            worksheetAll.Cells[mCurrentRow, 3 + index].Value = value;
                        }

                        index++;
                    }
                }

                // One row per call, whatever number of results was written.
                mCurrentRow++;
            }

            // Checked after the increment, so the call that fills the last row also writes
            // statistics and, with AutoSave on, saves the file.
            if (mCurrentRow >= MaxRecords + mStartRow)
            {
                WriteStatisticSheet();

                if (AutoSave)
                {
                    SaveReport();
                }
            }

            return true;
        }
        
        public override ModuleBase Clone()
        {
            Report module = new Report();
            module.CopyFrom(this);
            return module;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);

            var report = from as Report;

            if (report != null)
            {
                var r = report as Report;

                // Each Add raises CollectionChanged, which saves any open workbook and rebuilds
                // monitors. RecordAllResults is copied last and reacts only if it differs.
                MeasureResults.Clear();
                foreach (var item in r.MeasureResults)
                {
                    MeasureResults.Add(item);
                }

                Directory = r.Directory;
                AutoSave = r.AutoSave;
                MaxRecords = r.MaxRecords;
                RecordAllResults = r.RecordAllResults;
            }
        }

        private void WriteStatisticSheet()
        {
            // Runs once per workbook. SaveReport calls it as well, so a save before the record
            // limit still gets statistics.
            if (mHasWriteStatistics || mExcel == null)
            {
                return;
            }

            var worksheet = mExcel.Workbook.Worksheets[Language.Translate("LanlaZa.Statistics")];
            var startRow = worksheet.Row(1);
            startRow.Style.Font.Size = 16;
            startRow.Style.Font.Bold = true;
            startRow.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            startRow.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(255, 24, 92, 133));
            startRow.Style.Font.Color.SetColor(Color.White);

            worksheet.Cells[1, 1].Value = Language.Translate("LanlaZa.StatisticsReportTitle");
            worksheet.Cells[2, 1].Value = Language.Translate("LanlaZa.SystemYield");
            // Yield is pass count over total count. With 3 of 4, 100.0 * 3 / 4 = 75.0 is passed to
            // Tools.SignificantDigit with 4.
            worksheet.Cells[2, 2].Value = mSystem.PassCount + "/" + mSystem.TotalCount + " (" +
                Tools.SignificantDigit(100.0 * mSystem.PassCount / mSystem.TotalCount, 4) + "%)";
            worksheet.Cells[3, 1].Value = Language.Translate("LanlaZa.LastFrameNumber");
            worksheet.Cells[3, 2].Value = mLastFrameNumber;

            // Row 4 stays empty as a gap. Column headers go on row 5, and results start on row 6.
            int r = 5;
            var row = worksheet.Row(r);

            row.Style.Font.Size = 14;
            row.Style.Font.Bold = true;
            row.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
            row.Style.Fill.BackgroundColor.SetColor(Color.DarkGray);
            row.Style.Font.Color.SetColor(Color.White);

            var titles = new[]
            {
                Language.Translate("LanlaZa.Name"),
                Language.Translate("LanlaZa.MaxStatisticRecords"),
                Language.Translate("LanlaZa.MinimumValue"),
                Language.Translate("LanlaZa.MaximumValue"),
                Language.Translate("LanlaZa.AverageValue"),
                Language.Translate("LanlaZa.Std"),
                Language.Translate("LanlaZa.Range"),
                Language.Translate("LanlaZa.Unit"),
                Language.Translate("LanlaZa.OverallYield"),
            };
            for (int i = 0; i < titles.Length; i++)
            {
                worksheet.Column(i + 1).Width = 20; // column width
                worksheet.Cells[r, i + 1].Value = titles[i];
            }

            // Rows follow the current source set, which may differ from the set used when the
            // workbook was created.
            var measureResults = RecordAllResults ? mSystem.MeasureResults : MeasureResults;

            r++;
            foreach (var measureResult in measureResults)
            {
                var c = 1;

                worksheet.Cells[r, c++].Value = measureResult.Name;
                worksheet.Cells[r, c++].Value = measureResult.MaxStatisticRecords;
                worksheet.Cells[r, c++].Value = Tools.CovertUnitFromMm(measureResult.MinimumValue, measureResult.Unit);
                worksheet.Cells[r, c++].Value = Tools.CovertUnitFromMm(measureResult.MaximumValue, measureResult.Unit);
                worksheet.Cells[r, c++].Value = Tools.CovertUnitFromMm(measureResult.AverageValue, measureResult.Unit);
                worksheet.Cells[r, c++].Value = Tools.CovertUnitFromMm(measureResult.Std, measureResult.Unit);
                worksheet.Cells[r, c++].Value = Tools.CovertUnitFromMm(measureResult.Range, measureResult.Unit);
                worksheet.Cells[r, c++].Value = measureResult.Unit.ToString();
                worksheet.Cells[r, c++].Value = measureResult.PassCount + "/" + measureResult.TotalCount + " (" +
                    Tools.SignificantDigit(100.0 * measureResult.PassCount / measureResult.TotalCount, 4) + "%)";
                r++;
            }

            // The title in row 1 is merged across the nine header columns.
            worksheet.Cells[1, 1, 1, titles.Length].Merge = true;

            mHasWriteStatistics = true;
        }

        private void SaveReport()
        {
            if (mExcel == null)
            {
                return;
            }

            // The file name uses the time of the latest FigureOut, or of construction, not the
            // time of the save.
            var now = mDateTime;
            WriteStatisticSheet();

            // e.g. 2019-04-07-17-31-00-LP 1a.xlsx
            var path = Directory + $@"\{now:yyyy-MM}\{now:yyyy-MM-dd-HH-mm-ss}-{Name}.xlsx";
            var file = new FileInfo(path);

            // Creates the month subfolder the first time a report is saved into it.
            if (!System.IO.Directory.Exists(file.Directory.FullName))
            {
                System.IO.Directory.CreateDirectory(file.Directory.FullName);
            }

            mExcel.SaveAs(file);

            // After disposal the field is cleared, so the next FigureOut builds a fresh workbook
            // and restarts at row 2.
            mExcel.Dispose();
            mExcel = null;
        }

        public override void OnSystemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnSystemPropertyChanged(sender, e);

            // list of measure results is changed, we should update monitor source
            if ((RecordAllResults && (e.PropertyName == "MeasureAddedEvent" || e.PropertyName == "MeasureRemovedEvent"))
                || e.PropertyName == "ConfigurationLoadedEvent")
            {
                SetSourceUpdateMonitor();
            }
        }

        private void MeasureResults_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetSourceUpdateMonitor();
        }

        private void SetSourceUpdateMonitor()
        {
            // save first, after remove all source update monitor, all measure results will be moved, so xlsx will record wrong measure result
            SaveReport();

            // Clearing first keeps monitors from piling up across repeated calls.
            RemoveAllSourceUpdateMonitor();

            ObservableCollection<MeasureResult> measureResults;

            System.Linq.Expressions.Expression<Func<object>> extraMeasureResult;
            if (RecordAllResults)
            {
                measureResults = mSystem.MeasureResults;
                extraMeasureResult = null;
            }
            else
            {
                measureResults = MeasureResults;
                // The extra expression naming MeasureResults is passed only for the module's own
                // list. For the system list it stays null.
                extraMeasureResult = () => MeasureResults;
            }

            foreach (var measureResult in measureResults)
            {
                MonitorSourceUpdate(measureResult, extraMeasureResult, true);
            }
        }
    }
}
