/*
 * Drives a label printer through BaseDevice: the constructors choose a network, serial,
 * settings-based or existing client transport, and each one then calls ConstructDefaultInfo. The
 * Print overloads fill a fixed text script with barcode data and two text lines, then send it with
 * ExetuteNonQuery, which expects no reply. IsExist sends a short script with Execute and reads the
 * reply to decide whether the printer answered.
 */
using System;
using System.IO.Ports;
using System.Net;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class IntermecPF8t : BaseDevice
    {   
        public IntermecPF8t(IPAddress ipAddress, int port, bool isConnectionOriented):base(
           ipAddress, port,isConnectionOriented){
               ConstructDefaultInfo();
        }

        public IntermecPF8t(IPAddress ipAddress, int port)
            : base(
            ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public IntermecPF8t(String serialPortName, 
            int baudrate, 
            int databits, 
            StopBits stopBits, 
            Parity parity) : base(
            serialPortName, 
            baudrate, 
            databits, 
            stopBits, 
           parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// The serial settings given to the base here are the same 9600 baud, 8 data bits, one stop
        /// bit, no parity defaults that ConstructDefaultInfo registers afterwards.
        /// </summary>
        public IntermecPF8t(String serialPortName) :
            base(serialPortName,
                new DefaultDeviceCommSettings(
                    false, 
                    false,                     
                    true,
                    9600,
                    8,
                    StopBits.One,
                    Parity.None))
        {
            ConstructDefaultInfo();
        }

        public IntermecPF8t(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public IntermecPF8t(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }        

        /// <summary>
        /// Every constructor runs this after its base call, so Name, SN, Tag and Policy are set the
        /// same way whatever the transport.
        /// </summary>
        private void ConstructDefaultInfo()
        {            
            SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(
                false, 
                    false, 
                    true,
                    9600,
                    8,
                    StopBits.One,
                    Parity.None));            
           Name = "IntermecPF8t";
           SN = String.Empty;
           Tag = new Object();
           Policy = new iPolicy();
        }

        public void Print(String data, String text)
        {
            String command = String.Empty,
                text1 = String.Empty,
                text2 = String.Empty;

            // Text longer than 12 characters is split across two label lines. For example, 20
            // characters give 12 on the first line and 8 on the second. The second line has no
            // length limit, and shorter text leaves it empty.
            if (text.Length > 12)
            {
                text2 = text.Substring(12, text.Length - 12);
                text1 = text.Substring(0, 12);
            }
            else
                text1 = text;

            // The {0}, {1} and {2} placeholders take the barcode data and the two text lines. The
            // script has no other braces, so String.Format does not reject it.
            String script_DPL220I = (
" \n"+
"ON,D\n"+
"Q127,16\n" +
"q207\n" +
"S13\n" +
"D10\n" +
"ZT\n"+
"JF\n" +
"oR\n" +
"\n"+
"N\n"+
"b70,10,Q,c2,sM,x1,y03,\"{0}\"\n" +
"I8,F,001\n" +
"A45,87,0,1,1,1,N,\"{1}\"\n" +
"A45,100,0,1,1,1,N,\"{2}\"\n" +
"P1\n");
            
           command = String.Format(script_DPL220I, data, text1, text2);            

            this.ExetuteNonQuery(new iTextCommand(command));            
        }

        /// <summary>
        /// Same split and script as the first overload, but the caller sets the barcode position
        /// and the text positions. Both text lines share x_text and differ only in their y values.
        /// </summary>
        public void Print(String data, String text, int x_data, int y_data, 
            int x_text, int y_text1, int y_text2)
        {
            String command = String.Empty,
                text1 = String.Empty,
                text2 = String.Empty;

            if (text.Length > 12)
            {
                text2 = text.Substring(12, text.Length - 12);
                text1 = text.Substring(0, 12);
            }
            else
                text1 = text;

            String script_DPL220I = (
"\n" +
"ON,D\n" +
"Q127,16\n" +
"q207\n" +
"S13\n" +
"D10\n" +
"ZT\n" +
"JF\n" +
"oR\n" +
"\n" +
"N\n" +
"b{0},{1},Q,c2,sM,x1,y03,\"{2}\"\n" +
"I8,F,001\n" +
"A{3},{4},0,1,1,1,N,\"{5}\"\n" +
"A{6},{7},0,1,1,1,N,\"{8}\"\n" +
"P1\n");

            // The argument order must match the placeholder numbers: barcode x, y and data, then
            // the x, y and text for each of the two text lines.
            command = String.Format(script_DPL220I, 
                x_data, 
                y_data,
                data,
                x_text,
                y_text1,
                text1,
                x_text, 
                y_text2,
                text2);

            this.ExetuteNonQuery(new iTextCommand(command));
        }

        public override bool IsExist()
        {
            String echoCommand = (
                "\n" +                
                "^D\n");

            iResult result = this.Execute(new iTextCommand(echoCommand));

            // A reply that is not marked correct leaves isExist true. That skips the inner check,
            // so the method returns false.
            Boolean isExist = !result.IsCorrect;

            if (!isExist)
            {
                // A correct reply counts as presence only if its result string is non-empty and
                // contains the character 'P'.
                isExist = (String.IsNullOrEmpty(result.GetResultString())) ? false : (result.GetResultString().IndexOf('P') > -1);

                if (isExist)
                    return true;
                
            }

            return false;
        }
    }
}
