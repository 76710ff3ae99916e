/*
 * Checks whether an MQTT broker can be reached, either by a timed TCP connect to its port or by a
 * full MQTT connect with credentials; both return false rather than throwing on failure.
 */
using System;
using System.Net.Sockets;
using uPLibrary.Networking.M2Mqtt;

namespace ACalMobileServer
{
    public class MqttConnectionChecker
    {
        /// <summary>
        /// TCP 端口探测（推荐：生产环境使用）
        /// </summary>
        public static bool IsMqttReachable(string ipAddress, int port, int timeoutMilliseconds = 3000)
        {
            try
            {
                using TcpClient client = new();
                IAsyncResult result = client.BeginConnect(ipAddress, port, null, null);
                // Waits at most timeoutMilliseconds (3000 by default); on timeout the method
                // returns false without finishing the connect.
                bool success = result.AsyncWaitHandle.WaitOne(timeoutMilliseconds);
                if (!success)
                {
                    return false;
                }

                // EndConnect throws if the connection was refused, which the catch turns into
                // false.
                client.EndConnect(result);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// MQTT 协议真实连通性测试（最精准）
        /// 这是验证连通性最彻底的方法
        /// </summary>
        public static bool IsMqttReachable(string host, int port, string username, string password)
        {
            try
            {
                // Plain TCP without TLS. A null host, username or password throws in Trim and
                // yields false.
                var client = new MqttClient(host.Trim(), port, false, null);
                string clientId = Guid.NewGuid().ToString();
                client.Connect(clientId, username.Trim(), password.Trim());

                // 等 1-2 秒看是否真正连通
                System.Threading.Thread.Sleep(2000); 

                if (client.IsConnected)
                {
                    client.Disconnect();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("连接失败：" + ex.Message);
                return false;
            }
        }
    }
}
