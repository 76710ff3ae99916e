/*
 * Wraps an M2Mqtt client for plain TCP publish and subscribe at QoS 2. Connect must run first,
 * because Subscribe and Publish use the client field directly. When the broker closes the link, a
 * background thread retries every 2 seconds until it connects or Dispose raises the shared
 * disposing flag. ExtractPayload is a separate static parser that returns the application bytes of
 * a raw PUBLISH packet.
 */
using System;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using System.Threading;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace TDAP
{
    public class MQTTHelper
    {
        /// <summary>
        /// Shared with the reconnect thread. Dispose sets it to end that loop, and Connect clears
        /// it for the new client.
        /// </summary>
        private bool disposing = false;
        private MqttClient client;
        public MqttClient MqttClient
        {
            get
            {
                return client;
            }
        }

        public bool Connect(string ip,int port)
        {
            try
            {
                // Detaches the handler from any previous client and disconnects it first, so
                // closing the old link does not start a retry loop.
                Dispose();
                disposing = false;
                // The false and null arguments give a non-TLS connection with no CA certificate.
                client = new MqttClient(ip, port, false, null);
                // Connects with a fresh GUID client id, empty user name and password, a clean
                // session and a 3-second keep-alive.
                client.Connect(Guid.NewGuid().ToString(), "", "", true, 3);
                // The handler is added only after a successful connect. If Connect throws, it is
                // never attached and false is returned.
                client.ConnectionClosed += client_reconnection;
                return client == null ? false : client.IsConnected;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs when the connection closes. Retrying on a separate thread leaves the event's thread
        /// free, and each attempt reuses the same client object with a new id.
        /// </summary>
        private void client_reconnection(object sender, EventArgs e)
        {
            if (client.IsConnected) return;
            Thread thread = new Thread(() =>
            {
                while(!client.IsConnected)
                {
                    // Checked on every pass so Dispose ends the loop. An attempt already inside
                    // Connect finishes first.
                    if (disposing) return;
                    try
                    {
                        client.Connect(Guid.NewGuid().ToString(), "", "", true, 3);
                    }
                    catch { }
                    // Waits 2 seconds after each failed attempt. A success ends the loop at the
                    // while test.
                    if (!client.IsConnected) Thread.Sleep(2000);
                }
            });
            // As a background thread, a still-running retry loop does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Subscribe(string topic)
        {
            // Dropping the topic before subscribing again makes repeated calls end with one
            // subscription at QoS 2.
            client.Unsubscribe(new string[] { topic });
            client.Subscribe(new string[] { topic }, new byte[] { MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE });
        }

        public void Publish(string topic,byte[] bytes)
        {
            // Sends at QoS 2 with retain false, so the broker keeps no copy for later subscribers.
            client.Publish(topic, bytes, MqttMsgBase.QOS_LEVEL_EXACTLY_ONCE, false);
        }

        public void Dispose()
        {
            // Set before anything else, so a running retry loop stops at its next check even if
            // the disconnect below throws.
            disposing = true;
            try
            {
                if (client != null)
                {
                    // Unhooked before Disconnect so the close caused here does not trigger a
                    // reconnect.
                    client.ConnectionClosed -= client_reconnection;
                    if (client.IsConnected) client.Disconnect();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Walks the MQTT 3.1.1 PUBLISH layout in order: type byte, variable-length remaining
        /// length, two-byte topic length and topic, a packet id for QoS 1 or 2, then the payload.
        /// Any inconsistency throws ArgumentException.
        /// </summary>
        public static byte[] ExtractPayload(byte[] publishPacket)
        {
            if (publishPacket == null || publishPacket.Length == 0)
                throw new ArgumentException("PUBLISH message cannot be empty!");

            int index = 0;

            byte fixedHeader = publishPacket[index++];
            // Upper nibble 3 marks a PUBLISH packet. The low nibble holds its flags.
            if ((fixedHeader & 0xF0) != 0x30)
                throw new ArgumentException("Not a PUBLISH message!");

            // Bits 1 and 2 hold the QoS, and the reserved value 3 is rejected.
            byte qos = (byte)((fixedHeader & 0x06) >> 1);
            if (qos < 0 || qos > 2)
                throw new ArgumentException("Invalid QoS level!");

            int remainingLength = 0;
            int multiplier = 0;
            byte b;
            do
            {
                if (multiplier >= 4)
                    throw new ArgumentException("The remaining length encoding exceeds 4 bytes, and the message is invalid.");
                if (index >= publishPacket.Length)
                    throw new ArgumentException("The message length is insufficient and the remaining length cannot be parsed.");
                b = publishPacket[index++];
                // Each byte adds seven bits, least significant group first, and a set high bit
                // means another byte follows. Bytes 0xC1 0x02 give 65 + 2×128 = 321.
                remainingLength |= ((b & 0x7F) << (7 * multiplier));
                multiplier++;
            } while ((b & 0x80) != 0);

            // The fixed header is the type byte plus the length bytes, for example 3 when the
            // length took two bytes.
            int headerLength = 1 + multiplier;
            if (headerLength + remainingLength > publishPacket.Length)
                throw new ArgumentException("The remaining length exceeds the actual length of the message and the message is invalid.");

            if (index + 1 >= publishPacket.Length)
                throw new ArgumentException("The message length is insufficient and the topic name cannot be parsed.");
            // The topic length is big-endian, high byte first.
            ushort topicNameLength = (ushort)((publishPacket[index] << 8) | publishPacket[index + 1]);
            index += 2;
            if (topicNameLength < 0 || topicNameLength > (remainingLength - 2))
                throw new ArgumentException("Topic name length is invalid");
            // Skips the topic text, because only its length is needed to find the payload.
            index += topicNameLength;

            if (index > headerLength + remainingLength)
                throw new ArgumentException("The length of the subject name exceeds the remaining length, and the message is invalid.");

            int additionalFields = 0;
            // QoS 1 and 2 packets carry a two-byte packet identifier after the topic, and QoS 0
            // packets do not.
            if (qos == 1 || qos == 2)
            {
                if (index + 1 >= publishPacket.Length)
                    throw new ArgumentException("QoS 1/2 requires message ID, but the message length is insufficient");
                index += 2;
                additionalFields = 2;
            }

            // Example: remaining length 20, topic length 5 and QoS 1 give a variable header of
            // 2+5+2 = 9, so the payload is 11 bytes starting at headerLength + 9.
            int varHeaderLength = 2 + topicNameLength + additionalFields;
            int payloadLength = remainingLength - varHeaderLength;
            if (payloadLength < 0)
                throw new ArgumentException("Payload length is calculated as a negative number, invalid message");

            int payloadStart = headerLength + varHeaderLength;
            if (payloadStart + payloadLength > publishPacket.Length)
                throw new ArgumentException("The payload length exceeds the actual length of the message and is an invalid message.");

            byte[] payload = new byte[payloadLength];
            Array.Copy(publishPacket, payloadStart, payload, 0, payloadLength);

            return payload;
        }
    }
}
