namespace Cal2.DomainModel.TestConfiguration.ConST811Task
{
    public unsafe partial struct Task
    {
        /// <summary>
        /// (调校前) 测量值: the first half of the result block, one row a cycle (three cycles) of six
        /// blocks of MAX_CAL_POINT_COUNT values each (up, down, up untapped, down untapped, standard
        /// up, standard down); a new array on each read.
        /// </summary>
        public float[,] AsFoundCalibrationData
        {
            get { return GetCalibrationData(0); }
        }

        /// <summary>
        /// (调校后) 测量值: the second half of the result block, laid out as AsFoundCalibrationData.
        /// </summary>
        public float[,] AsLeftCalibrationData
        {
            get { return GetCalibrationData(3 * 6 * MAX_CAL_POINT_COUNT); }
        }

        private float[,] GetCalibrationData(int offset)
        {
            int rowLength = 6 * MAX_CAL_POINT_COUNT;
            float[,] data = new float[3, rowLength];
            fixed (float* values = _calibrationPointResultValue)
            {
                for (int cycle = 0; cycle < 3; cycle++)
                {
                    for (int i = 0; i < rowLength; i++)
                    {
                        data[cycle, i] = values[offset + cycle * rowLength + i];
                    }
                }
            }
            return data;
        }
    }
}
