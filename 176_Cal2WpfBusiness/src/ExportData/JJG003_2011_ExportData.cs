/*
 * Builds the spreadsheet cell lists for a thermohygrometer calibration whose data is a
 * JJG003_2011_TestData, extending the lists produced by ThermohygrometerExportDataBase. Each
 * override first takes the base list and then appends NPOIValue entries, each naming a sheet, a
 * row index, a column index and a value. Two overrides return the base result unchanged. The
 * test-item override adds five summary cells, and the test-data override lays humidity readings
 * out in fixed row blocks whose table count depends on the profile's division method and the
 * device subtype. One reading count from the calibration profile sets the width of every table.
 */
namespace Cal2.Wpf.Business.ExportData
{
	using Cal2.DomainModel;
	using Cal2.DomainModel.Common;
	using Cal2.DomainModel.Calibration;
	using Cal2.DomainModel.Calibration.Profiles;
	using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
	using Cal2.DomainModel.Calibration.TestData;
	using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
	using Cal2.DomainModel.Calibration.Uncertainty;
	using Cal2.DomainModel.Calibration.UUTInfo;
	using Cal2.DomainModel.Calibration.CalibrationPoint;
	using Cal2.DomainModel.Calibration.TestItem;
	using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
	using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer;
	using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
	using Cal2.SpreadSheet.CertificateTemplate;
	using System.Collections.Generic;
	
	/// <summary>
	/// Only the two overrides that take test data add cells. The two parameterless overrides pass
	/// the base lists through untouched.
	/// </summary>
	public class JJG003_2011_ExportData:ThermohygrometerExportDataBase
	{
		#region 基本信息
        
        /// <summary>
        /// 获取计量器具基本信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // No JJG003_2011-specific UUT cells are added, so every cell in this section comes
            // from the base implementation.
            List<NPOIValue> objsInfo_UUTInfo = base.GetInfo_UUTInfo_UUTIndexInfo();
            // The same list instance the base returned goes back to the caller.
            return objsInfo_UUTInfo;
        }
        
        /// <summary>
        /// 获取校准结果数据
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // As with the UUT info, calibration result cells come entirely from the base class;
            // changing them here would mean building on this list before returning it.
            List<NPOIValue> objsCalibrationResultData = base.GetInfo_CalibrationResultData();
            return objsCalibrationResultData;
        }
		#endregion
		#region 原始记录数据
		
		/// <summary>
		/// 获取测试项目信息数据集合
		/// </summary>
		/// <param name="testDataBase"></param>
		/// <param name="sheetName"></param>
		/// <returns></returns>
		protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
		{
			// The base entries come first, and the five cells below are appended after them in the
			// same list.
			List<NPOIValue> objsInfo_TestItemInfo = base.GetData_TestItemInfo(testDataBase, sheetName);
			// The `as` cast yields null instead of throwing, so any other test data type gets only
			// the base cells.
			JJG003_2011_TestData jJG003_2011_TestData = testDataBase as JJG003_2011_TestData;
			
			// Fixed template positions are used here: the humidity error and tolerance go in
			// column 3 of rows 2 and 3, the appearance and indication conclusions in column 7 of
			// those rows, and the overall conclusion at row 17, column 7. TestItemOfIndication,
			// HumidityTestResult, Tolerance and TestItemOfAppearanceCheck are dereferenced without
			// checks, so all must be set.
			if( jJG003_2011_TestData != null)
			{
				//湿度示值误差
				objsInfo_TestItemInfo.Add(new NPOIValue(sheetName, 2, 3,
				                                        jJG003_2011_TestData.TestItemOfIndication.HumidityTestResult.ErrorStr));
				//湿度示值允差
				objsInfo_TestItemInfo.Add(new NPOIValue(sheetName, 3, 3,
				                                        jJG003_2011_TestData.TestItemOfIndication.HumidityTestResult.Tolerance.BindingString));
				//外观结论
				objsInfo_TestItemInfo.Add(new NPOIValue(sheetName, 2, 7,
				                                        jJG003_2011_TestData.TestItemOfAppearanceCheck.TestItemStatus.Description));
				//湿度示值误差结论
				objsInfo_TestItemInfo.Add(new NPOIValue(sheetName, 3, 7,
				                                        jJG003_2011_TestData.TestItemOfIndication.TestItemStatus.Description));
				//校准结论
				objsInfo_TestItemInfo.Add(new NPOIValue(sheetName, 17, 7,
				                                        GetCalItemSettingTxt(jJG003_2011_TestData.TestResultWithCode)));
			}
			
			// The list holds the base cells, plus the five cells above when the cast succeeded.
			return objsInfo_TestItemInfo;
		}
		
		/// <summary>
		/// 测试数据项
		/// </summary>
		/// <param name="testDataBase"></param>
		/// <param name="sheetName"></param>
		/// <returns></returns>
		protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
		{
			// The base cells come first, and every humidity table below is appended after them.
			List<NPOIValue> objsInfo_TestDataInfo = base.GetData_TestDataInfo(testDataBase, sheetName);
			
			JJG003_2011_TestData jJG003_2011_TestData = testDataBase as JJG003_2011_TestData;
			
			// Other test data types return here, before the UUT info or the profile is read.
			if(jJG003_2011_TestData == null)
				return objsInfo_TestDataInfo;
			
            // The UUT info is cast without a null check. A null SubUUTType is handled below, but
            // once the collection check passes, dutInfo itself must be a ThermohygrometerDUTInfo
            // or reading SubUUTType throws.
            ThermohygrometerDUTInfo dutInfo = CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            // The profile comes from the exporter's own TestData property, not from the
            // testDataBase argument. ReadingTimes is read right after, before any collection
            // check, so this cast must succeed even when no tables get written.
            ThermohygrometerCalibrationProfile profile = TestData.Profile as ThermohygrometerCalibrationProfile;
            //读取次数
            int readTimes = profile.ReadingTimes;
			
			// With no humidity collection, no tables are written and only the base list is
			// returned. Otherwise the code treats the first half of the collection as upward
			// points and reads the second half from its end for the downward table.
			if(jJG003_2011_TestData?.TestItemOfIndication?.HumidityBindingCollection != null)
            {
                // The subtype with this ID gets four tables: indication error up and down, then
                // hysteresis up and down. Any other subtype, or a missing one, falls to the else
                // branch, which writes only the indication error tables. In that branch's
                // indication tables, UUT readings and averages use HumidityValue instead of
                // HumidityValueConverted.
                if(dutInfo.SubUUTType != null && dutInfo.SubUUTType.UUTTypeID == 60004001)
                {
                    #region 指示误差
                    //上行数据
                    //表格起始行号
                    int rowIndex = 38;
                    //表格起始列号
                    int columnIndex = 1;
                    //测试点数
                    int PointCount = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection.Count;
                    // Unless the profile is OneWay, only the first half of the collection belongs
                    // to the upward table. Integer division drops the remainder: with 7 points,
                    // the upward table takes indices 0 to 2 and the downward one takes 6 down to
                    // 4, so index 3 is written to neither.
                    if(profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                        PointCount = PointCount / 2;
                    // Point i lands on row rowIndex + i, so 5 upward points fill rows 38 to 42,
                    // and the sequence number in column 0 restarts at 1 for each table. The
                    // columns, offset from columnIndex 1, are: set point 1, humidity set point 2,
                    // standard readings from 3, standard average 13, UUT readings from 16, UUT
                    // average 26, error 27, collection times from 30, and uncertainty 41 to 45.
                    for( int i=0; i<PointCount; i++)
                    {
                        //序号
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex-1, 
                                                                i+1));
                        //测试点
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].SetPoint));
                        //标准值(与测试点相同)
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+1,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumiditySetPoint));
                        //标准装置读数
                        for(int j=0; j<readTimes; j++)
                        {
                            // Reading j goes to column 3 + j. Columns 3 to 12 lie before the
                            // average at 13, which leaves room for ten readings.
                            // StandardReadingValues must hold at least readTimes entries, or the
                            // indexer throws.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+2+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].HumidityValue.BindingString));
                        }
                        //标准平均值
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+12,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.HumidityValue.BindingString));
                        //被检装置读数
                        for(int j=0; j<readTimes; j++)
                        {
                            // UUT reading j goes to column 16 + j, with columns 16 to 25 before
                            // the average at 26. The converted humidity value is exported,
                            // matching the converted average written next.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+15+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].HumidityValueConverted.BindingString));
                        }
                        //被检平均值
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+25,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].UUTAverageReadingValue.HumidityValueConverted.BindingString));
                        //示值误差
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+26,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumidityIndicationErrorString));
                        //数据采集时间
                        for(int j=0; j<readTimes; j++)
                        {
                            // Timestamps go to columns 30 + j in 24-hour HH:mm:ss form, for
                            // example 14:05:09. DataCollectionTimes needs at least readTimes
                            // entries.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+29+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                        }
                        //测量不确定度
                        if(jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i]?.HumidityUncertainty != null)
                        {
                            // Uncertainty cells are written only for points that carry an
                            // uncertainty; otherwise columns 41 to 45 of that row get no entry.
                            SetPointUncertainty uncertainty = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumidityUncertainty;
                            // Column 41 receives the expanded uncertainty divided by the coverage
                            // factor; for example, a Value of 2.4 with K of 2 gives 1.2.
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+40, uncertainty.Uncertainty.Value/uncertainty.K));
                            // The coverage factor itself goes to column 42 and the undivided
                            // expanded value to column 43, so the three cells can be checked
                            // against each other.
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+41, uncertainty.K));
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+42, uncertainty.Uncertainty.Value));
                            // Columns 44 and 45 take the point's string form and its
                            // UncertaintyValue property as supplied, with no further computation.
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+43, uncertainty.EUncertaintyString));
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+44, uncertainty.UncertaintyValue));
                        }
                    }
                    //下行数据
                    if(profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                    {
                        //表格起始行号
                        rowIndex = 66;
                        //表格起始列号
                        columnIndex = 1;
                        //测试点数
                        PointCount = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection.Count;
                        // The downward table pairs row i with index PointCount-1-i, walking the
                        // collection from its end. PointCount was reset to the full count just
                        // above, so PointCount/2 is the number of downward rows. With 6 points,
                        // rows 66, 67 and 68 get indices 5, 4 and 3.
                        for( int i=0; i<PointCount/2; i++)
                        {
                            //序号
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex-1, 
                                                                    i+1));
                            //测试点
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].SetPoint));
                            //标准值(与测试点相同)
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+1,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumiditySetPoint));
                            //标准装置读数
                            for(int j=0; j<readTimes; j++)
                            {
                                // The column layout matches the upward table; only the source
                                // index differs.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+2+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].StandardReadingValues[j].HumidityValue.BindingString));
                            }
                            //标准平均值
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+12,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].StandardAverageReadingValue.HumidityValue.BindingString));
                            //被检装置读数
                            for(int j=0; j<readTimes; j++)
                            {
                                // As in the upward indication table, the converted UUT value is
                                // used here.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+15+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].UUTReadingValues[j].HumidityValueConverted.BindingString));
                            }
                            //被检平均值
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+25,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].UUTAverageReadingValue.HumidityValueConverted.BindingString));
                            //示值误差
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+26,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumidityIndicationErrorString));
                            //数据采集时间
                            for(int j=0; j<readTimes; j++)
                            {
                                // Collection times for the downward point use the same HH:mm:ss
                                // form and the same columns 30 onward.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+29+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                            }
                            //测量不确定度
                            if(jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i]?.HumidityUncertainty != null)
                            {
                                // These uncertainty cells mirror the upward table but come from
                                // the downward point's own uncertainty, so a set point reached in
                                // both directions can show two different values.
                                SetPointUncertainty uncertainty = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumidityUncertainty;
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+40, uncertainty.Uncertainty.Value/uncertainty.K));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+41, uncertainty.K));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+42, uncertainty.Uncertainty.Value));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+43, uncertainty.EUncertaintyString));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+44, uncertainty.UncertaintyValue));
                            }
                        }
                    }
                    #endregion
                    #region 回差
                    //上行数据
                    //表格起始行号
                    rowIndex = 94;
                    //表格起始列号
                    columnIndex = 1;
                    //测试点数
                    PointCount = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection.Count;
                    // The hysteresis tables repeat the same point split and column layout,
                    // starting at rows 94 and 122. They are written only for this subtype.
                    if(profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                        PointCount = PointCount / 2;
                    // Unlike the indication tables, these rows carry no uncertainty cells, and the
                    // UUT readings and average use the unconverted HumidityValue.
                    for( int i=0; i<PointCount; i++)
                    {
                        //序号
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex-1, 
                                                                i+1));
                        //测试点
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].SetPoint));
                        //标准值(与测试点相同)
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+1,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumiditySetPoint));
                        //标准装置读数
                        for(int j=0; j<readTimes; j++)
                        {
                            // The standard readings are the same values already exported in the
                            // upward indication table.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+2+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].HumidityValue.BindingString));
                        }
                        //标准平均值
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+12,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.HumidityValue.BindingString));
                        //被检装置读数
                        for(int j=0; j<readTimes; j++)
                        {
                            // The unconverted UUT humidity value is used here, unlike this
                            // branch's indication error table.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+15+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].HumidityValue.BindingString));
                        }
                        //被检平均值
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+25,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].UUTAverageReadingValue.HumidityValue.BindingString));
                        //示值误差
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+26,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumidityIndicationErrorString));
                        //数据采集时间
                        for(int j=0; j<readTimes; j++)
                        {
                            // Collection times repeat those of the indication table for the same
                            // point.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+29+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                        }
                    }
                    //下行数据
                    if(profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                    {
                        //表格起始行号
                        rowIndex = 122;
                        //表格起始列号
                        columnIndex = 1;
                        //测试点数
                        PointCount = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection.Count;
                        // The downward hysteresis rows again index from the end of the collection,
                        // so with 6 points rows 122 to 124 take indices 5, 4 and 3.
                        for( int i=0; i<PointCount/2; i++)
                        {
                            //序号
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex-1, 
                                                                    i+1));
                            //测试点
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].SetPoint));
                            //标准值(与测试点相同)
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+1,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumiditySetPoint));
                            //标准装置读数
                            for(int j=0; j<readTimes; j++)
                            {
                                // The standard readings of the downward point use columns 3 + j as
                                // elsewhere.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+2+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].StandardReadingValues[j].HumidityValue.BindingString));
                            }
                            //标准平均值
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+12,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].StandardAverageReadingValue.HumidityValue.BindingString));
                            //被检装置读数
                            for(int j=0; j<readTimes; j++)
                            {
                                // The unconverted value is used here as well, so the downward
                                // hysteresis row can differ from the downward indication row for
                                // the same point.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+15+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].UUTReadingValues[j].HumidityValue.BindingString));
                            }
                            //被检平均值
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+25,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].UUTAverageReadingValue.HumidityValue.BindingString));
                            //示值误差
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+26,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumidityIndicationErrorString));
                            //数据采集时间
                            for(int j=0; j<readTimes; j++)
                            {
                                // These are the last cells written for this subtype; no
                                // uncertainty follows in the hysteresis tables.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+29+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region 指示误差
                    //上行数据
                    //表格起始行号
                    int rowIndex = 38;
                    //表格起始列号
                    int columnIndex = 1;
                    //测试点数
                    int PointCount = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection.Count;
                    // The else branch uses the same split: for OneWay profiles every point goes
                    // into the upward table and the downward block at row 66 is skipped.
                    if(profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                        PointCount = PointCount / 2;
                    // The layout is identical to the first branch's indication table, rows 38
                    // onward, except that the UUT readings and average use HumidityValue.
                    for( int i=0; i<PointCount; i++)
                    {
                        //序号
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex-1, 
                                                                i+1));
                        //测试点
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].SetPoint));
                        //标准值(与测试点相同)
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+1,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumiditySetPoint));
                        //标准装置读数
                        for(int j=0; j<readTimes; j++)
                        {
                            // StandardReadingValues must again hold at least readTimes entries.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+2+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].StandardReadingValues[j].HumidityValue.BindingString));
                        }
                        //标准平均值
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+12,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].StandardAverageReadingValue.HumidityValue.BindingString));
                        //被检装置读数
                        for(int j=0; j<readTimes; j++)
                        {
                            // HumidityValue is used here, not the converted value exported for the
                            // other subtype.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+15+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].UUTReadingValues[j].HumidityValue.BindingString));
                        }
                        //被检平均值
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+25,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].UUTAverageReadingValue.HumidityValue.BindingString));
                        //示值误差
                        objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+26,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumidityIndicationErrorString));
                        //数据采集时间
                        for(int j=0; j<readTimes; j++)
                        {
                            // Timestamps use the same 24-hour format in columns 30 onward.
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+29+j,
                                                                jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                        }
                        //测量不确定度
                        if(jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i]?.HumidityUncertainty != null)
                        {
                            // The uncertainty cells match the other branch: expanded value over K
                            // in column 41, then K, expanded value, string form and
                            // UncertaintyValue.
                            SetPointUncertainty uncertainty = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[i].HumidityUncertainty;
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+40, uncertainty.Uncertainty.Value/uncertainty.K));
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+41, uncertainty.K));
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+42, uncertainty.Uncertainty.Value));
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+43, uncertainty.EUncertaintyString));
                            objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+44, uncertainty.UncertaintyValue));
                        }
                    }
                    //下行数据
                    if(profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay)
                    {
                        //表格起始行号
                        rowIndex = 66;
                        //表格起始列号
                        columnIndex = 1;
                        //测试点数
                        PointCount = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection.Count;
                        // Downward rows read the collection from its end, as in the other branch.
                        // For an odd point count, the middle entry appears in neither table.
                        for( int i=0; i<PointCount/2; i++)
                        {
                            //序号
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex-1, 
                                                                    i+1));
                            //测试点
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].SetPoint));
                            //标准值(与测试点相同)
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+1,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumiditySetPoint));
                            //标准装置读数
                            for(int j=0; j<readTimes; j++)
                            {
                                // The downward point's standard readings go in the same columns as
                                // the upward ones.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+2+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].StandardReadingValues[j].HumidityValue.BindingString));
                            }
                            //标准平均值
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+12,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].StandardAverageReadingValue.HumidityValue.BindingString));
                            //被检装置读数
                            for(int j=0; j<readTimes; j++)
                            {
                                // The unconverted value is used again, consistent with this
                                // branch's upward table.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+15+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].UUTReadingValues[j].HumidityValue.BindingString));
                            }
                            //被检平均值
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+25,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].UUTAverageReadingValue.HumidityValue.BindingString));
                            //示值误差
                            objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+26,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumidityIndicationErrorString));
                            //数据采集时间
                            for(int j=0; j<readTimes; j++)
                            {
                                // Times come from the downward point's own DataCollectionTimes.
                                objsInfo_TestDataInfo.Add(new NPOIValue(sheetName, rowIndex+i, columnIndex+29+j,
                                                                    jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].DataCollectionTimes[j].ToString("HH:mm:ss")));
                            }
                            //测量不确定度
                            if(jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i]?.HumidityUncertainty != null)
                            {
                                // This is the downward point's uncertainty, written only when
                                // present.
                                SetPointUncertainty uncertainty = jJG003_2011_TestData.TestItemOfIndication.HumidityBindingCollection[PointCount-1-i].HumidityUncertainty;
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+40, uncertainty.Uncertainty.Value/uncertainty.K));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+41, uncertainty.K));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+42, uncertainty.Uncertainty.Value));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+43, uncertainty.EUncertaintyString));
                                objsInfo_TestDataInfo.Add(new NPOIValue( sheetName, rowIndex+i, columnIndex+44, uncertainty.UncertaintyValue));
                            }
                        }
                    }
                    #endregion
                }
            }
			// The list holds the base cells plus whichever tables the collection, profile and
			// subtype selected; this method builds the entries but does not write them to a sheet.
			return objsInfo_TestDataInfo;
		}
		#endregion
	}
}
