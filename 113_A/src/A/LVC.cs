namespace A
{
    /// <summary>
    /// Represents chart element type id
    /// </summary>
    internal enum LVC
    {
        /// <summary>
        /// scatter chart, followingly is its sub elements
        /// </summary>
        ScatterChart = 0,
        /// <summary>
        /// scatter serial
        /// </summary>
        SerialScatter = 1,
        /// <summary>
        /// type of scatter serial: dot only
        /// </summary>
        ScatterDot = 2,
        /// <summary>
        /// type of scatter serial:dot and line
        /// </summary>
        ScatterLineDot = 3,
        /// <summary>
        /// pie chart, followingly is its sub elements
        /// </summary>
        PieChart = 4,
        /// <summary>
        /// bar chart, followingly is its sub elements
        /// </summary>
        BarChart = 5,
        /// <summary>
        /// serial of bar chart
        /// </summary>
        SerialBar = 6,
        /// <summary>
        /// horizon bar chart
        /// </summary>
        BarChart1 = 7,
        /// <summary>
        /// type of serial bar chart, normal
        /// </summary>
        BarChart2 = 8,
        /// <summary>
        /// type of serial bar chart, stack, the sum of all bars equal 100
        /// </summary>
        StackBarChart = 9,
        /// <summary>
        /// vertical bar chart
        /// </summary>
        BarChart3 = 10,
        /// <summary>
        /// type of serial bar chart, normal
        /// </summary>
        BarChart4 = 11,
        /// <summary>
        /// type of serial bar chart, stack, the sum of all bars equal 100
        /// </summary>
        StackBarChart1 = 12,
        /// <summary>
        /// line chart, followingly is its sub elements
        /// </summary>
        LineChart = 13,
        /// <summary>
        /// serial of line chart
        /// </summary>
        SerialLine = 14,
        /// <summary>
        /// type of line chart, normal
        /// </summary>
        LineChart1 = 15,
        /// <summary>
        /// type of line chart, stack
        /// </summary>
        StackLineChart = 16,
        /// <summary>
        /// type of line chart, stack, and each data point is with a sign
        /// </summary>
        MarkLineChart = 17,
    }
}
