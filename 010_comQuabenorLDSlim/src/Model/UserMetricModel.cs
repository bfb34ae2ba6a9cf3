/*
 * Data holder for a metric entry: an integer MetricID, name, value and source strings, and an
 * optional time in When, which stays null until set. GetPrimaryKeyString returns MetricID in
 * decimal, so two entries with the same MetricID share a key.
 */
using System;

namespace com.Quabenor.LDSlim.Model
{
    /// <summary>
    /// Subset of a Metric (see documentation for Metric)
    /// </summary>
    public class UserMetricModel : BaseModel
    {
        private int _MetricID;
        private string _metricName;
        private string _metricValue;
        private string _metricSource;
        private DateTime? _metricWhen;

        public DateTime? When
        {
            get { return _metricWhen; }
            set { _metricWhen = value; }
        }

        public string Source
        {
            get { return _metricSource; }
            set { _metricSource = value; }
        }

        public int MetricID
        {
            get { return _MetricID; }
            set { _MetricID = value; }
        }
        public string Name
        {
            get { return _metricName; }
            set { _metricName = value; }
        }
        public string Value
        {
            get { return _metricValue; }
            set { _metricValue = value; }
        }
        public override string GetPrimaryKeyString()
        {
            return _MetricID.ToString();
        }
    }

}
