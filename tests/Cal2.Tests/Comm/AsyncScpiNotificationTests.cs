using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.AIR;
using Selbera.Comm.Devices.AIR.Data.P24;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The AIR reader sends notifications of its own between the replies to the driver's
    /// queries; the asynchronous SCPI base hands each to its handler and keeps the replies for
    /// the queries.
    /// </summary>
    [Collection("Instruments")]
    public class AsyncScpiNotificationTests
    {
        [Fact]
        public void NotificationBeforeTheReplyGoesToItsHandlerAndIsAnswered()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.UTF8, request =>
                request == "*IDN?" ? "DUT:STATe:ECHO 'RUN'\rNOTIFY:BARCODE 4711\rSN001,V1.2,AIR,AIR-100\r" : null))
            {
                AIRDevice reader = new AIRDevice(IPAddress.Loopback, instrument.Port);
                List<string> barcodes = new List<string>();
                // The handler may run on a thread other than the test's, so the list is locked and
                // the event lets the test wait for it.
                ManualResetEvent scanned = new ManualResetEvent(false);
                reader.OnBarcodeReceived += (sender, e) =>
                {
                    lock (barcodes)
                        barcodes.Add(e.SCPICommand + "=" + e.Data);
                    scanned.Set();
                };
                try
                {
                    // The query must step over both notifications and take the third line as its
                    // reply: serial SN001, model AIR-100.
                    iResponse<AIRDeviceInfo> idn = reader.GetIDN();

                    Assert.True(idn.IsCorrect);
                    Assert.Equal("SN001", idn.Result.SerialNumber);
                    Assert.Equal("AIR-100", idn.Result.Model);
                    // Waits up to 10 seconds for the barcode handler, then checks it saw exactly
                    // one notification, with the command and data joined by "=".
                    Assert.True(scanned.WaitOne(10000));
                    lock (barcodes)
                        Assert.Equal(new[] { "NOTIFY:BARCODE=4711" }, barcodes.ToArray());

                    // The task-state notification is acknowledged with its command echoed.
                    string ack = null;
                    // The acknowledgement can arrive after GetIDN returns, so requests are polled
                    // up to 500 times, 20 ms apart, about 10 seconds in all.
                    for (int i = 0; i < 500 && ack == null; i++)
                    {
                        foreach (string request in instrument.TextRequests(Encoding.UTF8))
                            if (request.StartsWith("DUT:STATe:ECHO"))
                                ack = request;
                        if (ack == null)
                            Thread.Sleep(20);
                    }
                    Assert.Equal("DUT:STATe:ECHO,OK,", ack);
                }
                finally
                {
                    // Closing in finally releases the connection even when an assert fails.
                    reader.Close();
                }
            }
        }

        [Fact]
        public void AMoveIsSentWithADecimalPointUnderACommaCulture()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.UTF8, request =>
                request == "SYST:ERR?" ? "0,\"No error\"\r" : null))
            {
                AIRDevice reader = new AIRDevice(IPAddress.Loopback, instrument.Port);
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // Under de-DE, 1.5 formats as "1,5", which would add a third comma-separated
                // parameter to the command.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    reader.SetMove(0, 1.5);
                }
                finally
                {
                    // The culture is restored before the assert, so a failure cannot leave de-DE
                    // on the thread for later tests.
                    Thread.CurrentThread.CurrentCulture = culture;
                    reader.Close();
                }
                // The type, then the angle: two parameters, the value with a decimal point.
                Assert.Equal("VSMD:MOVE 0,1.5", instrument.TextRequests(Encoding.UTF8)[0]);
            }
        }
    }
}
