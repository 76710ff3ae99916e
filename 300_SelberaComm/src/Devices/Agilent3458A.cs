/*
 * Drives a 3458A-style multimeter on top of the FlukeBaseDevice transport. It switches the
 * measuring function and range with commands that start with "output 722;", and it checks each
 * switch by reading back the display ("dsp?") and range ("range?") queries. Readings that arrive
 * on the communication client without being asked for are parsed in _DataReceived into a small
 * queue, and the GetMeasureValue methods drain that queue. Two pieces of state are shared:
 * _isSending makes the handler stand aside while a query waits for its reply, and _NPLC is both
 * sent to the instrument and used to pick the reading field and the wait time. Callers run a
 * ChangeToMeasure method first (hold trigger, check, configure, resume trigger) and only then read
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Agilent3458A;
using Selbera.Exceptions;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Core;
using Selbera.Domain.Electricity;
using System.Text;
using System.Globalization;
namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Implements six IMeasureItemChangable interfaces. Every GetMeasureValue method pulls from the
    /// same single reading queue, so the value returned is whatever the instrument's current
    /// function produced; the matching ChangeToMeasure call has to come first.
    /// </summary>
    [Serializable()]
    public class Agilent3458A : FlukeBaseDevice, Selbera.Comm.Devices.Interface.IMeasureItemChangable_mA, Selbera.Comm.Devices.Interface.IMeasureItemChangable_V,Selbera.Comm.Devices.Interface.IMeasureItemChangable_mV,Selbera.Comm.Devices.Interface.IMeasureItemChangable_Hz,Selbera.Comm.Devices.Interface.IMeasureItemChangable_OHM ,Selbera.Comm.Devices.Interface.IMeasureItemChangable_kOHM
    {

        /// <summary>
        /// Every constructor differs only in how the base builds the communication client. Each one
        /// ends in ConstructDefaultInfo, which needs CommInstance to exist already.
        /// </summary>
        public Agilent3458A(IPAddress ipAddress, int port,bool isConnectionOriented) : base(ipAddress, port,isConnectionOriented)
        {
            ConstructDefaultInfo(); 
        }

        public Agilent3458A(IPAddress ipAddress, int port) : base(ipAddress, port)
        {  
            ConstructDefaultInfo();
        }

        
        public Agilent3458A(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName,baudrate,databits,stopBits,parity)
        { 
            ConstructDefaultInfo();
        }

        /// <summary>
        /// With only a port name, the serial link uses 9600 baud, 8 data bits, two stop bits and no
        /// parity, the same values ConstructDefaultInfo records as the defaults.
        /// </summary>
        public Agilent3458A(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.Two,System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }
        public Agilent3458A(CommSettings settings)
            : base(settings)
        {

            ConstructDefaultInfo();
        }
        public Agilent3458A(ICommClient commInstance)
            : base(commInstance)
        {

            ConstructDefaultInfo();
        }
        private void ConstructDefaultInfo()
        {
            // Subscribes the reading parser to incoming data. This is what feeds currentValueList;
            // without it the GetMeasureValue methods always time out and return Empty.
            this.CommInstance.DataReceived += new DataReceivedEventHandler(_DataReceived);
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None));
            
            base.Name = "Agilent3458A";
            base.SN = string.Empty;
            base.Tag = new Object();
            base.Policy = new iPolicy();


            // A line feed is appended as the terminator to every command sent through the base
            // execute methods.
            base.CmdPostfixs = new char[] { (char)10 };

            // With RetryCount 0, each retry loop below makes exactly one pass: i becomes 1, and 1
            // > 0 breaks. RetryTimeSpan is the pause in milliseconds between passes.
            RetryCount = 0;
            RetryTimeSpan = 300;

        }

        #region dataReceived
        private Object _lockSendCmd = new Object();
        /// <summary>
        /// True while a query method is waiting for its reply. _DataReceived returns early in that
        /// time so the reply is not swallowed into the reading buffer.
        /// </summary>
        private bool _isSending = false;
        private bool IsSending
        {
            get
            {
                lock (_lockSendCmd)
                {
                    return _isSending;
                }
            }
            set
            {
                _isSending = value;
            }
        }

        private Object _lockBuffer = new Object();
        /// <summary>
        /// Collects text across several DataReceived events until enough CRLF-terminated lines have
        /// arrived to pick out one reading.
        /// </summary>
        private StringBuilder _buffer = new StringBuilder();
        private StringBuilder Buffer
        {
            get
            {
                lock (_lockBuffer)
                {
                    return _buffer;
                }
            }
        }
        /// <summary>
        /// Integration time in power-line cycles, default 10. The value 100 switches _DataReceived
        /// to the first line of the stream and extends the reading wait from 2 s to 5 s.
        /// </summary>
        private int _NPLC = 10;
        /// <summary>
        /// Stores the new value locally first, then asks the instrument for its current setting and
        /// keeps only the text before the '.', e.g. a reply of "10.0" gives "10", which is parsed
        /// by iAnalyzer.GetIntValue. The nplc command is sent only when the two differ. Every
        /// ChangeToMeasure pass also resends the stored value.
        /// </summary>
        public void SetNPLC(int value)
        {

            _NPLC = value;

            int inplc = iAnalyzer.GetIntValue(GetCurrentNPLC().Result.Split(new char[]{'.'}) [0], 10);


            if (inplc != _NPLC) ExetuteNonQuery("output 722;nplc " + _NPLC.ToString());

        }
        private Object _lockCurrentValueList = new Object();
        /// <summary>
        /// FIFO of parsed readings in base units. NaN entries mark unreadable or overload replies.
        /// </summary>
        private List<double> _currentValueList1 = new List<double>();
        private List<double> currentValueList
        {
            get { lock (_lockCurrentValueList) { return _currentValueList1; } }
        }
        /// <summary>
        /// Drops readings while the device is disabled. The queue keeps only the newest five:
        /// adding a sixth removes index 0, the oldest.
        /// </summary>
        private void _Add_currentValueList(double value)
        {
            if (!Enabled) return;


            lock (_lockCurrentValueList)
            {
                currentValueList.Add(value);

                if (currentValueList.Count > 5) currentValueList.RemoveAt(0);
            }
        }
        /// <summary>
        /// Throws MachineException when disabled. Otherwise it polls every 100 ms until a reading
        /// is queued, then removes and returns the oldest one. It returns NaN if nothing arrives in
        /// time.
        /// </summary>
        private double _Get_currentValueList()
        {
            if (!Enabled) throw new Selbera.Exceptions.Comm.MachineException("Agilent3458A is Disabled");

            	
	    DateTime startTime = DateTime.Now;
	    while (currentValueList.Count == 0)
	    {
		    Thread.Sleep(100);


		    TimeSpan ts = DateTime.Now - startTime;

		    // At NPLC 100 the instrument needs longer per reading, so the wait is 5 s; any other
		    // setting gives up after 2 s, i.e. after roughly 20 polls.
		    if (_NPLC == 100)
		    {
			    if (ts.TotalSeconds > 5)
				    return double.NaN;
		    }
		    else
		    {
			    if (ts.TotalSeconds > 2)
				    return double.NaN;
		    }
	    }
	    
            lock (_lockCurrentValueList)
            {
                // Checked again under the lock because ClearCurrentValueList or another caller can
                // empty the list between the polling loop and this point.
                if (currentValueList.Count == 0) return double.NaN;

                double value = currentValueList[0];

                currentValueList.RemoveAt(0);

                return value;
            }
        }
        /// <summary>
        /// Called for each data event. It appends any available bytes to Buffer and turns a
        /// complete line into one queued reading. Partial data stays in Buffer for the next event.
        /// </summary>
        private void _DataReceived()
        {
            if (!Enabled) return;

            if (IsSending) return; 

            if (CommInstance.Available > 0)
            {
                // The 200 ms pause lets more of the message arrive, so a single Read picks up more
                // than a fragment.
                Thread.Sleep(200);
                byte[] tmpBuf=null;
                int number =this.CommInstance.Read(out tmpBuf);
                    
                    if (number > 0) Buffer.Append(CommInstance.Settings.Encoding.GetString(tmpBuf));
            }
            string stream = Buffer.ToString();

            // Nothing is parsed until at least one CRLF is present; until then the text keeps
            // accumulating.
            if (!stream.Contains("\r\n")) return;

            // CRLF is turned into '|' before splitting. For example, "1.2\r\n" gives ["1.2", ""]
            // (length 2), and "a\r\nb\r\n" gives ["a", "b", ""] (length 3).
            string[] values = stream.Replace("\r\n", "|").Split(new char[] { '|' });

            if (_NPLC == 100)
            {
		        // At NPLC 100 one complete line (two pieces) is enough, and its first field is
		        // used.
		        if (values.Length < 2) return;
           		 // Clearing here discards every other piece of the stream, so only the chosen line
           		 // ever becomes a reading.
           		 Buffer.Clear();
			 double tmpV = double.NaN;
			 // A parse failure, or text containing " 1.000000000E+38", is queued as NaN. The
			 // getters then report Empty for it.
			 if (!iAnalyzer.ICStringToDouble(values[0], out tmpV) || values[0].Contains(" 1.000000000E+38"))
				 _Add_currentValueList(double.NaN);
			 else
				 _Add_currentValueList(tmpV);
            }
            else
            {
		        // At other NPLC values it waits for two complete lines (three pieces) and uses the
		        // second line, values[1], instead of the first.
		        if (values.Length < 3) return;
           		 Buffer.Clear();
			 double tmpV = double.NaN;
			 if (!iAnalyzer.ICStringToDouble(values[1 ], out tmpV) || values[1].Contains(" 1.000000000E+38"))
				 _Add_currentValueList(double.NaN);
			 else
				 _Add_currentValueList(tmpV);
            }
        }
        #endregion dataReceived

        #region IMeasureItemChangable_V  Members
       
        /// <summary>
        /// Returns the oldest queued reading as volts without scaling. A NaN reading or a timeout
        /// gives Voltage.Empty.
        /// </summary>
        public Voltage GetMeasureValue_V()
        {
            double result = _Get_currentValueList();

            if (double.IsNaN(result)) return Voltage.Empty;


            return new Voltage(result, VoltageUnit.V);
        }
        /// <summary>
        /// Scales a volt reading to millivolts, e.g. 0.0123 V becomes 12.3 mV.
        /// </summary>
        public Voltage GetMeasureValue_mV()
        {
            double result = _Get_currentValueList();

            if (double.IsNaN(result)) return Voltage.Empty;


            return new Voltage(result*1000, VoltageUnit.mV);
        }

        /// <summary>
        /// Treats the reading as amperes and scales it to milliamperes, e.g. 0.05 becomes 50 mA.
        /// </summary>
        public Current GetMeasureValue_mA()
        {
            double result = _Get_currentValueList();
            if (double.IsNaN(result)) return Current.Empty;


            return new Current(result * 1000, CurrentUnit.mA);
        }

        /// <summary>
        /// Returns the reading unscaled as ohms.
        /// </summary>
        public Resistance GetMeasureValue_OHM()
        {
            double result = _Get_currentValueList();
            if (double.IsNaN(result)) return Resistance.Empty;


            return new Resistance(result, ResistanceUnit.Ohm);
        }
        /// <summary>
        /// Makes up to three pulls (i is 0, 1, 2 when tested) and skips NaN results. Each pull can
        /// block up to 2 s, or 5 s at NPLC 100, before Frequency.Empty is returned.
        /// </summary>
        public Frequency GetMeasureValue_Hz()
        {
		int i = 0 ;
		while(i++<3)
		{
			double result = _Get_currentValueList();
			if (!double.IsNaN(result)) return new Frequency(result, FrequencyUnit.Hz);
		}
            
            return Frequency.Empty;

        }

        /// <summary>
        /// Empties the reading queue under its lock, so the next getter waits for a fresh reading
        /// instead of returning an older queued one.
        /// </summary>
        public void ClearCurrentValueList()
        {
            lock (_lockCurrentValueList)
            {
                currentValueList.Clear();
            }
        }

        /// <summary>
        /// Strips NUL characters and whitespace from the reply and compares the numbers with
        /// invariant culture, so "1.000000E+00" matches "1.0". If either side does not parse (e.g.
        /// "AUTO"), it falls back to a substring test. Only the voltage switch uses it; current and
        /// resistance use a plain Contains.
        /// </summary>
        private static bool IsSameRange(string reply, string range)
        {
            double r, a;
            string text = reply.Replace("\0", "").Trim();
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out r) && double.TryParse(range, NumberStyles.Float, CultureInfo.InvariantCulture, out a))
                return r == a;
            return reply.Contains(range);
        }
        #endregion

        #region Change measure mode

        /// <summary>
        /// The mA mode selects the 100 mA range; the V mode selects 100 V; the mV mode selects the
        /// 1 V range and leaves the reading scaled in GetMeasureValue_mV.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            return ChangeToMeasure_Current(CurrentAccuracy._100mA);
        }
        public iResponse ChangeToMeasure_V()
        {
            return ChangeToMeasure_Voltage(VoltageAccuracy._100V);
        }
        public iResponse ChangeToMeasure_mV()
        {
            return ChangeToMeasure_Voltage(VoltageAccuracy._1V);
        }
        /// <summary>
        /// Holds the trigger and reads the display. If it already shows "HZ", it resumes triggering
        /// and returns without sending anything else. Otherwise it sends nplc and "FREQ 10", waits
        /// 500 ms and checks the display again. A display that still lacks "HZ" gives Fault3002.
        /// Every command result is collected in list for the returned response.
        /// </summary>
        public iResponse ChangeToMeasure_Hz()
        {
            List<iResult> list = new List<iResult>();
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {

                // b becomes false when a query fails during the pass, which skips the configure
                // step. The query's own error code is what gets reported if the retries run out.
                bool b = true;
                list.Add(TrigHold());
                iResponse<string> china = CaptureScreen();
                list.AddRange(china.Content);
                if (china.IsCorrect)
                {
                    if (china.Result.Contains("HZ"))
                    {
                        // Triggering is always resumed before returning, so readings start flowing
                        // to _DataReceived again.
                        list.AddRange(TrigAuto());
                        return new iResponse(list);
                    }
                }
                else
                {
                    list.AddRange(TrigAuto());
                    error = china.ErrorCode;
                    b = false;
                }


                if (b)
                {
                    list.Add(ExetuteNonQuery("output 722;nplc " + _NPLC.ToString()));
                    list.Add(ExetuteNonQuery("output 722;FREQ 10"));


                    Thread.Sleep(500);


                    china = CaptureScreen();
                    list.AddRange(china.Content);

                    if (china.IsCorrect)
                    {
                        if (china.Result.Contains("HZ"))
                        {
                            list.AddRange(TrigAuto());
                            // On success after a reconfiguration it waits an extra 4 s before
                            // returning, giving the new frequency function time before readings
                            // are taken.
                            Thread.Sleep(4000);
                            return new iResponse(list);
                        }                        
                        list.AddRange(TrigAuto());
                        error = iErrorCode.Fault3002;
                        b = false;
                    }
                    else
                    {
                        list.AddRange(TrigAuto());
                        error = china.ErrorCode;
                        b = false;
                    }

                       
                }

                // The loop runs RetryCount + 1 passes, each starting over with a new trigger hold
                // and display check.
                i++;
                if (i > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(list, error);
        }



        /// <summary>
        /// OhmWires.Two selects the two-wire "OHM" function; any other value selects four-wire
        /// "OHMF". The OHM mode uses the 1 kΩ range and the kOHM mode the 10 kΩ range.
        /// </summary>
        public iResponse ChangeToMeasure_OHM(Selbera.Comm.Data.Common.OhmWires wires)
        {
            if (wires == OhmWires.Two) return ChangeToMeasure_ResistanceTwoLines(ResistanceAccuracy._1kohm);
            return ChangeToMeasure_ResistanceFourLines(ResistanceAccuracy._1kohm);
        }
        public iResponse ChangeToMeasure_kOHM(Selbera.Comm.Data.Common.OhmWires wires)
        {
            if (wires == OhmWires.Two) return ChangeToMeasure_ResistanceTwoLines(ResistanceAccuracy._10kohm);
            return ChangeToMeasure_ResistanceFourLines(ResistanceAccuracy._10kohm);
        }

        #endregion
        public iResult TrigHold()
        {
            // Stops the instrument triggering readings, so display and range queries are not
            // interleaved with reading output.
            return ExetuteNonQuery("output 722;trig hold");
        }
        /// <summary>
        /// Sends "trig auto" twice, 20 ms apart, and returns both results so the caller can add
        /// them to its response list.
        /// </summary>
        public iResult[] TrigAuto()
        {
            iResult[] rs = new iResult[2];
            rs[0] = ExetuteNonQuery("output 722;trig auto");

            Thread.Sleep(20);
            rs[1] = ExetuteNonQuery("output 722;trig auto");

            return rs;
        }
        public iResult Reset()
        {
            return ExetuteNonQuery("output 722;RESET");
        }



        #region Analyse feedback value
        /// <summary>
        /// Reads the instrument display text. The handler passes the raw reply through with an
        /// empty error code. _isSending stays true for the whole exchange so _DataReceived leaves
        /// the reply alone, and the finally block resets it even if OnExecute throws.
        /// </summary>
        public iResponse<string> CaptureScreen()
        {

            AnalyseReturnValueHandler_Fluke<string> temp = delegate(string returnValue, out string result, out Selbera.Comm.Commander.iErrorCode errorCode)
            {
                result = returnValue;
                errorCode = Selbera.Comm.Commander.iErrorCode.Empty;
                return true;
            };

            try
            {
                this._isSending = true;
                return OnExecute(temp, "output 722;dsp?");
            }
            finally
            {
                this._isSending = false;
            }
        }

        /// <summary>
        /// Same pattern as CaptureScreen, but for the "nplc?" query. SetNPLC parses its reply.
        /// </summary>
        public iResponse<string> GetCurrentNPLC()
        {

            AnalyseReturnValueHandler_Fluke<string> temp = delegate(string returnValue, out string result, out Selbera.Comm.Commander.iErrorCode errorCode)
            {
                result = returnValue;
                errorCode = Selbera.Comm.Commander.iErrorCode.Empty;
                return true;
            };


            try
            {
                this._isSending = true;
                return OnExecute(temp, "output 722;nplc?");
            }
            finally
            {
                this._isSending = false;
            }
        }
        /// <summary>
        /// Sends "ID?" without the "output 722;" prefix that the other queries use. IsExist and
        /// GetName rely on its raw reply.
        /// </summary>
        public iResponse<string> GetDevType()
        {

            AnalyseReturnValueHandler_Fluke<string> temp = delegate(string returnValue, out string result, out Selbera.Comm.Commander.iErrorCode errorCode)
            {
                result = returnValue;
                errorCode = Selbera.Comm.Commander.iErrorCode.Empty;
                return true;
            };

            try
            {
                this._isSending = true;
                return OnExecute(temp, "ID?");
            }
            finally
            {
                this._isSending = false;
            }
        }

        /// <summary>
        /// Same pattern, for the "range?" query. The ChangeToMeasure methods compare its reply
        /// against the accuracy dictionary strings.
        /// </summary>
        public iResponse<string> GetRange()
        {

            AnalyseReturnValueHandler_Fluke<string> temp = delegate(string returnValue, out string result, out Selbera.Comm.Commander.iErrorCode errorCode)
            {
                result = returnValue;
                errorCode = Selbera.Comm.Commander.iErrorCode.Empty;
                return true;
            };

            try
            {
                this._isSending = true;
                return OnExecute(temp, "output 722;range?");
            }
            finally
            {
                this._isSending = false;
            }
        }
        #endregion

        /// <summary>
        /// Follows the same hold, check, configure, re-check pattern as ChangeToMeasure_Hz, with
        /// one addition. When the display already shows "V DC", the range is also queried, and it
        /// returns early only if IsSameRange matches. A matching function with a different range
        /// falls through to reconfigure. After reconfiguring, only the display function is checked
        /// again, not the range.
        /// </summary>
        public iResponse ChangeToMeasure_Voltage(VoltageAccuracy acc)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {

                bool b = true;
                list.Add(TrigHold());
                iResponse<string> china = CaptureScreen();
                list.AddRange(china.Content);
                if (china.IsCorrect)
                {
                    // A display without "V DC" leaves b true, so the configure step below runs.
                    if (china.Result.Contains("V DC"))
                    {
                        iResponse<string> scpi = GetRange();
                        list.AddRange(scpi.Content);
                        if (scpi.IsCorrect)
                        {
                            if (IsSameRange(scpi.Result, VoltageAccuracyDictionary[acc]))
                            {
                                list.AddRange(TrigAuto());
                                return new iResponse(list);
                            }                            
                        }
                        else
                        {
                            list.AddRange(TrigAuto());
                            error = scpi.ErrorCode;
                            b = false;
                        }
                    }                    
                }
                else
                {
                    list.AddRange(TrigAuto());
                    error = china.ErrorCode;
                    b = false;
                }


                if (b)
                {
                    list.Add(ExetuteNonQuery("output 722;nplc " + _NPLC.ToString()));
                    // The range text comes from the dictionary, e.g. VoltageAccuracy._100V sends
                    // "output 722;dcv,100".
                    list.Add(ExetuteNonQuery("output 722;dcv," + VoltageAccuracyDictionary[acc]));


                    Thread.Sleep(500);


                    china = CaptureScreen();
                    list.AddRange(china.Content);

                    if (china.IsCorrect)
                    {
                        if (china.Result.Contains("V DC"))
                        {
                            list.AddRange(TrigAuto());
                            return new iResponse(list);
                        }                        
                        list.AddRange(TrigAuto());
                        error = iErrorCode.Fault3002;
                        b = false;
                    }
                    else
                    {
                        list.AddRange(TrigAuto());
                        error = china.ErrorCode;
                        b = false;
                    }

                       
                }

                i++;
                if (i > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(list, error);
        }



        /// <summary>
        /// Same pattern as the voltage switch, using "A DC", the dci command and
        /// CurrentAccuracyDictionary. Here the range reply is matched by substring rather than
        /// numerically, e.g. _100mA sends "output 722;dci,.1".
        /// </summary>
        public iResponse ChangeToMeasure_Current(CurrentAccuracy acc)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {

                bool b = true;
                list.Add(TrigHold());
                iResponse<string> china = CaptureScreen();
                list.AddRange(china.Content);
                if (china.IsCorrect)
                {
                    if (china.Result.Contains("A DC"))
                    {
                        iResponse<string> scpi = GetRange();
                        list.AddRange(scpi.Content);
                        if (scpi.IsCorrect)
                        {
                            if (scpi.Result.Contains(CurrentAccuracyDictionary[acc]))
                            {
                                list.AddRange(TrigAuto());
                                return new iResponse(list);
                            }                            
                        }
                        else
                        {
                            list.AddRange(TrigAuto());
                            error = scpi.ErrorCode;
                            b = false;
                        }
                    }                    
                }
                else
                {
                    list.AddRange(TrigAuto());
                    error = china.ErrorCode;
                    b = false;
                }


                if (b)
                {
                    list.Add(ExetuteNonQuery("output 722;nplc " + _NPLC.ToString()));
                    list.Add(ExetuteNonQuery("output 722;dci," + CurrentAccuracyDictionary[acc]));

                    Thread.Sleep(500);

                    china = CaptureScreen();
                    list.AddRange(china.Content);

                    if (china.IsCorrect)
                    {
                        if (china.Result.Contains("A DC"))
                        {
                            list.AddRange(TrigAuto());
                            return new iResponse(list);
                        }                        
                        list.AddRange(TrigAuto());
                        error = iErrorCode.Fault3002;
                        b = false;
                    }
                    else
                    {
                        list.AddRange(TrigAuto());
                        error = china.ErrorCode;
                        b = false;
                    }

                       
                }

                i++;
                if (i > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(list, error);
        }





        /// <summary>
        /// Same pattern for four-wire resistance. The display must contain "OHMF", and the range
        /// reply is matched by substring against ResistanceAccuracyDictionary.
        /// </summary>
        public iResponse ChangeToMeasure_ResistanceFourLines(ResistanceAccuracy acc)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {

                bool b = true;
                list.Add(TrigHold());
                iResponse<string> china = CaptureScreen();
                list.AddRange(china.Content);
                if (china.IsCorrect)
                {
                    if (china.Result.Contains("OHMF"))
                    {
                        iResponse<string> scpi = GetRange();
                        list.AddRange(scpi.Content);
                        if (scpi.IsCorrect)
                        {
                            if (scpi.Result.Contains(ResistanceAccuracyDictionary[acc]))
                            {
                                list.AddRange(TrigAuto());
                                return new iResponse(list);
                            }                           
                        }
                        else
                        {
                            list.AddRange(TrigAuto());
                            error = scpi.ErrorCode;
                            b = false;
                        }
                    }                    
                }
                else
                {
                    list.AddRange(TrigAuto());
                    error = china.ErrorCode;
                    b = false;
                }


                if (b)
                {
                    list.Add(ExetuteNonQuery("output 722;nplc " + _NPLC.ToString()));
                    list.Add(ExetuteNonQuery("output 722;OHMF," + ResistanceAccuracyDictionary[acc]));

                    Thread.Sleep(500);

                    china = CaptureScreen();
                    list.AddRange(china.Content);

                    if (china.IsCorrect)
                    {
                        if (china.Result.Contains("OHMF"))
                        {
                            list.AddRange(TrigAuto());
                            return new iResponse(list);
                        }
                        list.AddRange(TrigAuto());
                        error = iErrorCode.Fault3002;
                        b = false;
                    }
                    else
                    {
                        list.AddRange(TrigAuto());
                        error = china.ErrorCode;
                        b = false;
                    }

                       
                }

                i++;
                if (i > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(list, error);
        }






        /// <summary>
        /// Same pattern for two-wire resistance. The display must contain "OHM" but not "OHMF",
        /// because the four-wire label "OHMF" itself contains "OHM".
        /// </summary>
        public iResponse ChangeToMeasure_ResistanceTwoLines(ResistanceAccuracy acc)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode error  = new iErrorCode();
            int i = 0;
            while (true)
            {
                bool b=true;
                list.Add(TrigHold());
                iResponse<string> china = CaptureScreen();
                list.AddRange(china.Content);
                if (china.IsCorrect)
                {
                    if (!china.Result.Contains("OHMF") && china.Result.Contains("OHM"))
                    {
                        iResponse<string> scpi = GetRange();
                        list.AddRange(scpi.Content);
                        if (scpi.IsCorrect)
                        {
                            if (scpi.Result.Contains(ResistanceAccuracyDictionary[acc]))
                            {
                                list.AddRange(TrigAuto());
                                return new iResponse(list);
                            }
                        }
                        else
                        {
                            list.AddRange(TrigAuto());
                            error = scpi.ErrorCode;
                            b = false;
                        }
                    }
                }
                else
                {
                    list.AddRange(TrigAuto());
                    error = china.ErrorCode;
                    b = false;
                }


                if (b)
                {
                    list.Add(ExetuteNonQuery("output 722;nplc " + _NPLC.ToString()));
                    list.Add(ExetuteNonQuery("output 722;OHM," + ResistanceAccuracyDictionary[acc]));

                    Thread.Sleep(500);

                    china = CaptureScreen();
                    list.AddRange(china.Content);

                    if (china.IsCorrect)
                    {
                        if (!china.Result.Contains("OHMF") && china.Result.Contains("OHM"))
                        {
                            list.AddRange(TrigAuto());
                            return new iResponse(list);
                        }
                        list.AddRange(TrigAuto());
                        error = iErrorCode.Fault3002;
                        b = false;
                    }
                    else
                    {
                        list.AddRange(TrigAuto());
                        error = china.ErrorCode;
                        b = false;
                    }
                }
                
                i++;
                if (i > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(list, error);
        }








        /// <summary>
        /// Queries "math?" and uses the base AnalyseResult to fill result and error. A reply
        /// containing "9" means enabled and is tested first; "0,0" means disabled. Any other reply
        /// sets Fault3001 and retries, up to RetryCount + 1 times.
        /// </summary>
        public iResponse<bool> GetZeroState()
        {

            List<iResult> list = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();

            int i = 0;
            while (true)
            {
                iResult r;
                r = Execute("output 722;math?");
                list.Add(r);
                if (AnalyseResult(ref result, ref error, r, "output 722;math?"))
                {
                    if (result.Contains("9")) return new iResponse<bool>(list, true);
                    if (result.Contains("0,0")) return new iResponse<bool>(list, false);

                    error = Selbera.Comm.Commander.iErrorCode.Fault3001;
                }



                i++;
                if (i > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(list, error, false);
        }
        /// <summary>
        /// Sends "math null" or "math off", waits 20 ms, then reads the state back through
        /// GetZeroState. It succeeds only when the read-back state equals isEnable; otherwise
        /// Fault3002 is set and the command is sent again. i is incremented before the check, so
        /// there are RetryCount + 1 attempts.
        /// </summary>
        public iResponse<bool> SetZeroState(bool isEnable)
        {

            List<iResult> list = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();

            int i = 0;
            while (true)
            {
                ExetuteNonQuery("output 722;math " + (isEnable ? "null" : "off"));
                Thread.Sleep(20);
                i++;

                var r = GetZeroState();

                if (r.IsCorrect && isEnable == r.Result) return new iResponse<bool>(list, true);

                error = Selbera.Comm.Commander.iErrorCode.Fault3002;
                
                if (i > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(list, error, false);
        }




        public iResponse<bool> OpenZero()
        {
            // Enables null math through SetZeroState, with its read-back check and retries.
            return SetZeroState(true);
        }
        public iResponse<bool> CloseZero()
        {
            // Disables null math through SetZeroState, with its read-back check and retries.
            return SetZeroState(false);

        }




        /// <summary>
        /// The lock and the volatile ready flag give a lazy, build-once map shared by all
        /// instances. The flag is set only after every entry is added, so readers that skip the
        /// lock see a complete dictionary.
        /// </summary>
        private static object _CurrentAccuracyLock = new object();
        private static Dictionary<CurrentAccuracy, string> _CurrentAccuracyDictionary = null;
        private static volatile bool _CurrentAccuracyDictionaryReady;
        /// <summary>
        /// Maps each current range to the text appended to the dci command and searched for in the
        /// "range?" reply. Autorange maps to "AUTO".
        /// </summary>
        public static Dictionary<CurrentAccuracy, string> CurrentAccuracyDictionary
        {
            get
            {
                if (!_CurrentAccuracyDictionaryReady)
                {
                    lock (_CurrentAccuracyLock)
                    {
                        if (_CurrentAccuracyDictionary == null)
                        {
                            _CurrentAccuracyDictionary = new Dictionary<CurrentAccuracy, string>();
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy.Autorange, "AUTO");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._dot1uA, "1.0E-7");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._1uA, "1.0E-6");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._10uA, "1.0E-5");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._100uA, "1.0E-4");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._1mA, "1.0E-3");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._10mA, ".01");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._100mA, ".1");
                            _CurrentAccuracyDictionary.Add(CurrentAccuracy._1A, "1.0");
                            _CurrentAccuracyDictionaryReady = true;
                        }
                    }
                }
                return _CurrentAccuracyDictionary;
            }
        }

        /// <summary>
        /// Same build-once scheme as the current map. These strings are appended to dcv and
        /// compared through IsSameRange.
        /// </summary>
        private static object _VoltageAccuracyLock = new object();
        private static Dictionary<VoltageAccuracy, string> _VoltageAccuracyDictionary = null;
        private static volatile bool _VoltageAccuracyDictionaryReady;
        public static Dictionary<VoltageAccuracy, string> VoltageAccuracyDictionary
        {
            get
            {
                if (!_VoltageAccuracyDictionaryReady)
                {
                    lock (_VoltageAccuracyLock)
                    {
                        if (_VoltageAccuracyDictionary == null)
                        {
                            _VoltageAccuracyDictionary = new Dictionary<VoltageAccuracy, string>();
                            _VoltageAccuracyDictionary.Add(VoltageAccuracy.Autorange, "AUTO");
                            _VoltageAccuracyDictionary.Add(VoltageAccuracy._100mV, ".1");
                            _VoltageAccuracyDictionary.Add(VoltageAccuracy._1V, "1.0");
                            _VoltageAccuracyDictionary.Add(VoltageAccuracy._10V, "10");
                            _VoltageAccuracyDictionary.Add(VoltageAccuracy._100V, "100");
                            _VoltageAccuracyDictionary.Add(VoltageAccuracy._1000V, "1.0E3");
                            _VoltageAccuracyDictionaryReady = true;
                        }
                    }
                }
                return _VoltageAccuracyDictionary;
            }
        }


        /// <summary>
        /// Same build-once scheme. These strings serve both the OHM and the OHMF commands, e.g.
        /// _10kohm sends "1.0E4".
        /// </summary>
        private static object _ResistanceAccuracyLock = new object();
        private static Dictionary<ResistanceAccuracy, string> _ResistanceAccuracyDictionary = null;
        private static volatile bool _ResistanceAccuracyDictionaryReady;
        public static Dictionary<ResistanceAccuracy, string> ResistanceAccuracyDictionary
        {
            get
            {
                if (!_ResistanceAccuracyDictionaryReady)
                {
                    lock (_ResistanceAccuracyLock)
                    {
                        if (_ResistanceAccuracyDictionary == null)
                        {
                            _ResistanceAccuracyDictionary = new Dictionary<ResistanceAccuracy, string>();
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy.Autorange, "AUTO");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._10ohm, "10");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._100ohm, "100");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._1kohm, "1.0E3");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._10kohm, "1.0E4");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._100kohm, "1.0E5");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._1Mohm, "1.0E6");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._10Mohm, "1.0E7");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._100Mohm, "1.0E8");
                            _ResistanceAccuracyDictionary.Add(ResistanceAccuracy._1Gohm, "1.0E9");
                            _ResistanceAccuracyDictionaryReady = true;
                        }
                    }
                }
                return _ResistanceAccuracyDictionary;
            }
        }
   
        /// <summary>
        /// Returns true only when the "ID?" reply contains "HP3458A". A failed query, or any other
        /// reply, returns false.
        /// </summary>
        public override bool IsExist()
        {

            var r = GetDevType();
            if (r.IsCorrect)
            {
                if (r.Result.Contains("HP3458A")) return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Overwrites Name with the raw ID reply, so later ToString calls return the instrument's
        /// own identification. On failure it returns empty and leaves Name unchanged.
        /// </summary>
        public override string GetName()
        {
            var r = GetDevType();
            if (r.IsCorrect)
            {
                Name = r.Result;
                return r.Result;
            }           
             else return string.Empty;
        }

        /// <summary>
        /// No serial number is read from the instrument; the result is always empty.
        /// </summary>
        public override string GetSN() { return string.Empty; }

        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Builds the "ID?" command directly with the same line-feed postfix and encoding, then
        /// strips NUL characters and trims the reply. A failed execution returns Fault0000 together
        /// with the single result.
        /// </summary>
        public override iResponse<string> IDN()
        {
            iResult r = Execute(new iSCPICommand(CmdPostfixs, CommInstance.Settings.Encoding, "ID?"));

            if (r.IsCorrect) return new iResponse<string>(new List<iResult>() { r }, r.GetResultString().Replace("\0", "").Trim());

            return new iResponse<string>(new List<iResult>() { r }, Selbera.Comm.Commander.iErrorCode.Fault0000);
        }
    }
}
