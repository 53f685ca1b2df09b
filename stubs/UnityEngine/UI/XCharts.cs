// Stand-in for the XCharts plug-in (not the real plug-in): LineChart and BarChart keep their title, axis
// labels and series data as the scripts set them; nothing is drawn. ShowInfo lists them:
// `LineChart "title" x=[a,b] data=[1,2;3,4]` (series separated by ';', y labels as y=[...] when set).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace XCharts
{
    public class Title
    {
        public string text = "";
    }

    public abstract class BaseChart : MonoBehaviour
    {
        Title m_Title = new Title();
        List<string> m_XAxisData = new List<string>();
        List<string> m_YAxisData = new List<string>();
        List<List<double>> m_Series = new List<List<double>>();

        public Title title
        {
            get { return m_Title; }
        }

        // Clears the series data and the axis labels.
        public void ClearData()
        {
            m_XAxisData.Clear();
            m_YAxisData.Clear();
            foreach (List<double> serie in m_Series)
            {
                serie.Clear();
            }
        }

        public void AddXAxisData(string category)
        {
            m_XAxisData.Add(category);
        }

        public void AddYAxisData(string category)
        {
            m_YAxisData.Add(category);
        }

        // The y value is kept; a category axis places it by order, so xValue is not kept.
        public void AddData(int serieIndex, double xValue, double yValue, string dataName = null)
        {
            while (m_Series.Count <= serieIndex)
            {
                m_Series.Add(new List<double>());
            }
            m_Series[serieIndex].Add(yValue);
        }

        internal override void OnCloned()
        {
            m_Title = new Title { text = m_Title.text };
            m_XAxisData = new List<string>(m_XAxisData);
            m_YAxisData = new List<string>(m_YAxisData);
            List<List<double>> series = new List<List<double>>();
            foreach (List<double> serie in m_Series)
            {
                series.Add(new List<double>(serie));
            }
            m_Series = series;
        }

        internal override string ShowInfo()
        {
            List<string> series = new List<string>();
            foreach (List<double> serie in m_Series)
            {
                List<string> values = new List<string>();
                foreach (double v in serie)
                {
                    values.Add(((float)v).ToString(CultureInfo.InvariantCulture));
                }
                series.Add(string.Join(",", values));
            }
            string info = GetType().Name + " \"" + m_Title.text + "\" x=[" + string.Join(",", m_XAxisData) + "]";
            if (m_YAxisData.Count > 0)
            {
                info += " y=[" + string.Join(",", m_YAxisData) + "]";
            }
            return info + " data=[" + string.Join(";", series) + "]";
        }
    }

    public class LineChart : BaseChart
    {
    }

    public class BarChart : BaseChart
    {
    }
}
