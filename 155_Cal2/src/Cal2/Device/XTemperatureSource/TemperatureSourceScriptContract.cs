/*
 * Forwards temperature-source operations to a script module and converts its answers into domain
 * values. Each method takes the lock for the configured engine type and checks that the script
 * defines the named function. It then calls that function with the communication object and
 * converts the result while the lock is still held. Read methods get JSON strings, deserialize
 * them dynamically and build Temperature, TemperatureRange or a process-value record from them,
 * turning unparsable numbers into NaN. Write methods pass plain values and return the script's
 * boolean. When a function is missing, each method returns its own fixed fallback.
 */
using System;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Dynamic;
using Cal2.Wpf.ModuleBase.Scripts;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
namespace Cal2.Device.XTemperatureSource
{
	/// <summary>
	/// 온도원 스크립트 계약 클래스
	/// </summary>
	public class TemperatureSourceScriptContract : XDeviceScriptContract
	{
		#region Constructor

		/// <summary>
        /// <see cref="TemperatureSourceScriptContract"/> 클래스의 새 인스턴스를 초기화합니다.
        /// Initializes a new instance of the <see cref="TemperatureSourceScriptContract" /> class.
		/// </summary>
        /// <param name="deviceConfig">장치 구성 정보입니다.</param>
		public TemperatureSourceScriptContract(XDeviceConfig deviceConfig)
            : base(deviceConfig)
		{
		}


		#endregion
		#region ITemperatureSource Members and XMembers

        public Temperature GetTemperature(object comm)
        {
            string result;
            dynamic resultObj;
            
            double val = 0.0f;
            int value = 0;
            // The lock covers the script call and the JSON parsing; returning from inside the
            // using block still releases it.
            using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
            {
                // Without a getTemperature function the script is not called and Temperature.Empty
                // comes back.
                if( !IsContainMember( "getTemperature" ) ) return Temperature.Empty;
                result = scriptModule.getTemperature( comm );
                resultObj = JsonConvert.DeserializeObject<dynamic>( result );
                // An unparsable Value, for example "abc", becomes NaN rather than 0, so a failed
                // reading stays visible downstream.
                if( !double.TryParse( resultObj.Value.ToString(), out val ) ) val = Double.NaN;
                // If UnitID does not parse, TryParse leaves value at 0, and that 0 is what
                // TemperatureUnit.Parse receives.
                Int32.TryParse( resultObj.UnitID.ToString(), out value );
                Unit unit = TemperatureUnit.Parse( value );
                return new Temperature( val, unit );
            }
        }

        public TemperatureRange GetTemperatureRange(object comm)
        {
            string result;

            dynamic resultObj;
            double lrv = 0.0f,urv = 0.0f;
            int unitType = 0;
            using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
            {
                // A missing getTemperatureRange gives TemperatureRange.Empty without touching the
                // script.
                if( !IsContainMember( "getTemperatureRange" ) ) return TemperatureRange.Empty;
				result = scriptModule.getTemperatureRange( comm );
                resultObj = JsonConvert.DeserializeObject<dynamic>( result );
                // Each bound is parsed separately, so Lrv "-50" with Urv "x" yields the range
                // (-50, NaN).
                if( !double.TryParse( resultObj.Lrv.ToString(), out lrv ) ) lrv = Double.NaN;
                if( !double.TryParse( resultObj.Urv.ToString(), out urv ) ) urv = Double.NaN;
                Int32.TryParse( resultObj.UnitID.ToString(), out unitType );
                Unit unit = TemperatureUnit.Parse( unitType );
                return new TemperatureRange( lrv, urv, unit );
            }
        }

        /// <summary>
        /// 온도 단위를 지정합니다.
        /// </summary>
        /// <param name="unit">온도 단위입니다.</param>
        /// <returns>true면 변경 성공, false면 변경 실패.</returns>
        public bool SetTemperatureUnit( object comm,Unit unit )
        {
            using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
            {
                // If the script has no setTemperatureUnit, the call is reported as successful.
                if( !IsContainMember( "setTemperatureUnit" ) ) return true;
                return scriptModule.setTemperatureUnit( comm,unit.Value );
            }
        }

        /// <summary>
        /// 온도를 설정합니다..
        /// </summary>
        /// <param name="t">설정할 온도입니다.</param>
        /// <returns>true면 변경 성공, false면 변경 실패.</returns>
        public bool SetTargetTemperature( object comm,Temperature t )
        {
            using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
            {
                // Unlike the unit setter, a missing setTargetTemperature reports failure.
                if( !IsContainMember( "setTargetTemperature" ) ) return false;
                // The Temperature is split into its numeric value and its unit's Value, because
                // the script receives plain values.
                return scriptModule.setTargetTemperature( comm, t.Value, t.Unit.Value );
            }
        }

        public TemperatureControllerProcessValue GetProcessTemperature( object comm )
        {
            // The result is created before the try block. An exception therefore returns a partly
            // filled object, while a missing function returns null instead.
            var result = new TemperatureControllerProcessValue();
            try
            {
                using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
                {
                    if( !IsContainMember( "getControlProcessData" ) ) return null;
                    string data = scriptModule.getControlProcessData( comm );
                    dynamic pv =  JsonConvert.DeserializeObject<dynamic>( data );

					double val = Double.NaN;
                    // An absent pv field and an unparsable one both leave the measured value as
                    // NaN.
                    if( pv.pv != null ) {  if( !double.TryParse( pv.pv.ToString() , out val ) ) val = Double.NaN; }
                    
					double dv = Double.NaN;
                    if( pv.dv != null ) { if( !double.TryParse( pv.dv.ToString() , out dv ) ) dv = Double.NaN; }

                    // Both temperatures share this unit, which stays Unit.unknown when unitID is
                    // absent.
                    Unit unit = Unit.unknown;
                    if( pv.unitID != null )
                    {
                        int type = 0;
                        Int32.TryParse( pv.unitID.ToString() , out type );
                        unit = TemperatureUnit.Parse( type );
                    }
                    
                    
                    result.DiffTemperature = new Temperature( dv, unit );
                    result.MeasureTemperature = new Temperature( val, unit );

                    // isStable is assigned through the dynamic binder without parsing. A value
                    // that cannot convert throws, and the catch below then leaves all later fields
                    // unset.
                    result.IsStable = pv.isStable;

                    if( pv.controlState != null )
					{
						ControllingTemperatureState type;
                        // Enum.TryParse accepts a member name or a numeric string; anything else
                        // maps to None. The state is left untouched when controlState is absent.
                        if( !Enum.TryParse<ControllingTemperatureState>( pv.controlState.ToString(), out type ) ) type = ControllingTemperatureState.None;
                        result.ControlState = type;
					}

                    int? stirSpeed = null;
                    if( pv.stirSpeed != null )
                    {
                        int speed;
                        // A negative or unparsable stirSpeed becomes null. StirSpeed is only
                        // assigned when the field exists.
                        if( Int32.TryParse( pv.stirSpeed.ToString() , out speed ) )
                        {
                            if( speed < 0 )stirSpeed = null;
                            else stirSpeed = speed;
                        }
                        result.StirSpeed = stirSpeed;
                    }

                    // heatingPower and fanPower are also assigned without parsing, so a conversion
                    // failure here aborts the remaining assignments.
                    result.HeatingPower = pv.heatingPower;

                    result.FanPower = pv.fanPower;

                    bool? isCompressor = null;
					if( pv.isCompressor != null ) 
                    {
                        bool value = false;
                        // Boolean.TryParse accepts "true" or "false" in any letter case; other
                        // text leaves IsCompressor null.
                        if( Boolean.TryParse( pv.isCompressor.ToString() , out value ) ) isCompressor = value;
                        result.IsCompressor = isCompressor;
                    }
					
                }
            }
            catch ( Exception ex ) { Cal2Logger.Instance.Debug( ex.Message + "\r\n" + ex.StackTrace  ); }
            // Reached on success and after a logged exception, so callers get a record whose unset
            // fields keep their defaults.
            return result;
        }

        public Temperature GetCurrentSetTemperature(object comm)
        {
            string result;
            dynamic resultObj;

            double val = 0.0f;
            int value = 0;

			using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
            {
                // Works like GetTemperature, but reads the script's current set point.
                if( !IsContainMember( "getCurrentSetTemperature" ) ) return Temperature.Empty;
                result = scriptModule.getCurrentSetTemperature( comm );
                resultObj = JsonConvert.DeserializeObject<dynamic>( result );
                if( !double.TryParse( resultObj.Value.ToString(), out val ) ) val = Double.NaN;
                Int32.TryParse( resultObj.UnitID.ToString(), out value );
                Unit unit = TemperatureUnit.Parse( value );
                return new Temperature( val, unit );
            }
        }

        public bool SetMeasureMode( object comm )
        {
            using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
            {
                // A missing setMeasureMode reports failure.
                if( !IsContainMember( "setMeasureMode" ) ) return false;
                return scriptModule.setMeasureMode( comm );
            }
        }

        public bool SetDisplayDecimals( object comm,int decimals )
        {
            using ( ScriptEngineProvider.AcquireLock( deviceConfig.EngineType ) )
            {
                // A missing setDisplayDecimals reports success, so devices without decimal control
                // are not treated as errors.
                if( !IsContainMember( "setDisplayDecimals" ) ) return true;
                return scriptModule.setDisplayDecimals( comm, decimals );
            }
        }
        #endregion
    }
}
