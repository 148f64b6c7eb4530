/*
 * Holds the settings shared by the DB chart tools: a title, a point count and a list of
 * DBChartSeries. AddSeries and RemoveSeries edit the list and report through SeriesChanged.
 * Assigning Series or loading from XML swaps the list without raising it. The title and point
 * count are attributes of the setting element, and each series is nested inside a ChartSeries
 * child.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class HMIDBChartInputSetting : HMIInputSettingBase
    {
        private const string SeriesPrefix = "Series";

        private const string SegChartSeries = "ChartSeries";

        private const string SegTitle = nameof(Title);

        private const string SegPointCount = nameof(PointCount);

        public CollectionChangedEventHandler<DBChartSeries> SeriesChanged;

        private string _title = "Title";

        private int _pointCount = 5;

        private List<DBChartSeries> _series = new List<DBChartSeries>();

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public int PointCount
        {
            get => _pointCount;
            set => _pointCount = value;
        }

        public List<DBChartSeries> Series
        {
            get => _series;
            set => _series = value;
        }

        public void AddSeries()
        {
            // Picks the lowest free name from Series0 up to Series{Count}. With Series0 and
            // Series2 present, Count is 2; index 0 is taken and index 1 is free, giving Series1.
            // With Series0 and Series1 present, the loop ends at 2. At most Count of the Count+1
            // candidates can be taken, so the name is always new.
            var index = 0;
            while (index < _series.Count)
            {
                if (!_series.Any(s => s.Name.Equals($"{SeriesPrefix}{index}")))
                {
                    break;
                }

                index++;
            }

            var series = new DBChartSeries()
            {
                Name = $"{SeriesPrefix}{index}"
            };

            _series.Add(series);

            // The new series goes in the second list and the first is null; RemoveSeries swaps
            // them.
            SeriesChanged?.Invoke(this, new CollectionChangedArgs<DBChartSeries>(null, new List<DBChartSeries>() { series }, -1));
        }

        public void RemoveSeries(DBChartSeries series)
        {
            _series.Remove(series);

            // Raised whether or not the series was in the list.
            SeriesChanged?.Invoke(this, new CollectionChangedArgs<DBChartSeries>(new List<DBChartSeries>() { series }, null, -1));
        }

        protected override void DoDeserialize(XElement ele)
        {
            _title = ele.GetAttributeValue<string>(SegTitle);
            _pointCount = ele.GetAttributeValue<int>(SegPointCount);

            // A fresh list replaces the old one, so subscribers get no SeriesChanged for the
            // loaded series.
            _series = new List<DBChartSeries>();
            foreach (var sEle in ele.Element(SegChartSeries).Elements())
            {
                var series = new DBChartSeries();
                series.Deserialize(sEle);

                _series.Add(series);
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);

            var self = new XElement(SegChartSeries);
            ele.Add(self);
            foreach (var series in Series)
            {
                self.Add(series.Serialize());
            }

            ele.SetAttributeValue(SegPointCount, _pointCount);
            ele.SetAttributeValue(SegTitle, _title);

            return ele;
        }
    }
}
