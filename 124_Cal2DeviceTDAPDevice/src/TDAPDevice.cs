/*
 * Receives live data from a TDAP instrument over MQTT, decodes each protobuf message into a
 * DUTLiveData record, keeps the latest record per device in a list and raises LiveDatasChanged for
 * each update. Connect must succeed before StartGetLiveData or StopGetLiveData have any effect.
 * Connect first calls Dispose to drop any earlier connection, then hooks the receive and close
 * handlers. Received messages are handled under one lock, so decoding and list updates happen one
 * message at a time.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using uPLibrary.Networking.M2Mqtt.Messages;
using TDAP;

namespace Cal2.Device.TDAPDevice
{
    public class TDAPDevice
    {
        private MQTTHelper mqttHelper;

        /// <summary>
        /// Lock object held for the whole handling of a received message, including the list update
        /// and the event.
        /// </summary>
        private object obj = new object();

        /// <summary>
        /// Holds one entry per device, matched by DeviceAdress when it is non-empty and otherwise
        /// by SerialNumber; a newer message replaces the older entry in place.
        /// </summary>
        public List<DUTLiveData> DUTLiveDatas { get; set; } = new List<DUTLiveData>();


        public TdapInstrumentType InstrumentType { get; set; }

        public event EventHandler<LiveDataChangedEventArgs> LiveDatasChanged;

        public bool Connect(string ip, int port)
        {
            try
            {
                // Unhooks and disposes any earlier helper, so a reconnect does not leave the old
                // handlers firing.
                Dispose(); // 当之前有连接，断开之前的连接
                mqttHelper = new MQTTHelper();
                // Handlers are attached only after a successful connect; on false or an exception
                // the new helper stays assigned but has no handlers.
                if (mqttHelper.Connect(ip, port))
                {
                    mqttHelper.MqttClient.MqttMsgPublishReceived += MqttClient_MqttMsgPublishReceived;
                    mqttHelper.MqttClient.ConnectionClosed += MqttClient_ConnectionClosed;
                    return true;
                }
                return false;
            }
            catch { return false; }

        }

        private void MqttClient_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e)
        {
            lock (obj)
            {
                try
                {
                    // The raw message is tried first; if decoding throws, the payload is extracted
                    // and decoded once more, and any exception from that retry is
                    // logged.
                    PublishReceivedLiveData(e.Message);
                }
                catch
                {
                    try
                    {
                        PublishReceivedLiveData(MQTTHelper.ExtractPayload(e.Message));
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }

                }
            }
        }

        private void MqttClient_ConnectionClosed(object sender, EventArgs e)
        {
        }

        private void PublishReceivedLiveData(byte[] bytes)
        {
            Stream stream = new MemoryStream(bytes);
            // Decodes the whole buffer as a protobuf TdapDeviceLiveData; malformed bytes throw,
            // and the caller then retries with the extracted payload.
            object obj = Serializer.Deserialize(typeof(TdapDeviceLiveData), stream);

            if (obj is TdapDeviceLiveData data)
            {
                DUTLiveData dut = new DUTLiveData
                {
                    SerialNumber = data.DUTInfo.SerialNumber,
                    DeviceAdress = data.DUTInfo.DeviceAddress,
                    TdapDCInfo = data.DCInfo,
                    LiveData = data,
                    LiveDataTime = DateTime.Now,
                };
                // Example: a message with address "A1" replaces the entry whose address is "A1",
                // while one with an empty address and serial "S7" replaces the entry with serial
                // "S7" or is appended.
                if (string.IsNullOrEmpty(dut.DeviceAdress))
                {
                    int index = DUTLiveDatas.FindIndex(t => t.SerialNumber == dut.SerialNumber);
                    if (index != -1)
                        DUTLiveDatas[index] = dut;
                    else
                        DUTLiveDatas.Add(dut);
                }
                else
                {
                    int index = DUTLiveDatas.FindIndex(t => t.DeviceAdress == dut.DeviceAdress);
                    if (index != -1)
                        DUTLiveDatas[index] = dut;
                    else
                        DUTLiveDatas.Add(dut);
                }

                // Raised inside the lock on the receiving thread, after the list already holds the
                // new record.
                LiveDatasChanged?.Invoke(this, new LiveDataChangedEventArgs(dut));
            }

        }

        public void StartGetLiveData()
        {
            // The "+" wildcard matches any single topic level, so live data from every device of
            // this instrument type arrives; InstrumentType must be set before calling.
            if (mqttHelper != null)
                mqttHelper.Subscribe(string.Format("v1/tdap/{0}/+/livedata", InstrumentType));
        }


        public void StopGetLiveData()
        {
            // Builds the same topic string as StartGetLiveData, so the unsubscribe matches that
            // subscription.
            if (mqttHelper != null)
                mqttHelper.MqttClient.Unsubscribe(new string[] { string.Format("v1/tdap/{0}/+/livedata", InstrumentType) });
        }

        public void Dispose()
        {
            // Does nothing when Connect was never called; otherwise the disposed helper reference
            // stays assigned.
            if (mqttHelper != null)
            {
                if (mqttHelper.MqttClient != null)
                {
                    mqttHelper.MqttClient.MqttMsgPublishReceived -= MqttClient_MqttMsgPublishReceived;
                    mqttHelper.MqttClient.ConnectionClosed -= MqttClient_ConnectionClosed;
                }
                mqttHelper.Dispose();
            }
        }
    }

    public class DUTLiveData
    {
        public string SerialNumber { get; set; }


        public string DeviceAdress { get; set; }

        public TdapDCInfo TdapDCInfo { get; set; }

        public TdapDeviceLiveData LiveData { get; set; }

        public DateTime LiveDataTime { get; set; }

    }
    /// <summary>
    /// The DUT passed to handlers is the same instance stored in DUTLiveDatas.
    /// </summary>
    public class LiveDataChangedEventArgs : EventArgs
    {
        public DUTLiveData DUT { get; private set; }

        public LiveDataChangedEventArgs(DUTLiveData dutlivedata)
        {
            DUT = dutlivedata;
        }
    }
}
