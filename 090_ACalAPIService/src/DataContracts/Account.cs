/*
 * Defines the serializable account credentials contract and a stateless helper that reads a
 * resource embedded in the running assembly and returns it as a Base64 string; the two types do
 * not depend on each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts
{
    [DataContract]
    public class Account
    {
        private string _AccountID;
        [DataMember]
        public string AccountID
        {
            get { return _AccountID; }
            set { _AccountID = value; }
        }

        private string _Password;
        [DataMember]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
    }

    public class EmbeddedImageBase64
    {
        /// <summary>
        /// 获取嵌入式资源中图像文件的 Base64 编码字符串
        /// </summary>
        /// <param name="resourceName">图像文件在嵌入式资源中的资源名称</param>
        /// <returns>图像文件的 Base64 编码字符串，如果资源不存在则返回 null</returns>
        public static string GetEmbeddedImageBase64(string resourceName)
        {
            // Resources are looked up only in the assembly that contains this code, so the name
            // must match one of its manifest resource names exactly.
            Assembly assembly = Assembly.GetExecutingAssembly();
            // 从嵌入式资源中获取图像文件的 stream
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return null; // 如果没有找到对应的资源，则返回 null
                // 将图像文件 stream 转换为字节数组
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The whole resource is buffered before encoding; Base64 yields four
                    // characters per three bytes, so a 3,000-byte image becomes a 4,000-character
                    // string.
                    stream.CopyTo(memoryStream);
                    byte[] imageBytes = memoryStream.ToArray();
                    // 将字节数组转换为 Base64 编码字符串
                    return Convert.ToBase64String(imageBytes);
                }
            }
        }
    }
}
