/*
 * Derives a machine code and an activation code from strings through one chain: MD5 hex text of
 * the input, its first eight bytes read as a 64-bit integer, then decimal text padded to 20
 * characters. GetMachineNumByMac prefixes its input before hashing. GetRegisterNum hashes a
 * machine code as given, so passing the first method's output to the second yields the matching
 * activation code. Helpers read the C: volume serial and the processor ID through WMI, and wrap
 * RSA encryption in named key containers.
 */
using System;
using System.Text;
using System.Management;
using System.Security.Cryptography;

namespace DrasaRia
{
    public class SoftReg
    {
        /// <summary>
        /// 获取C盘卷标号
        /// </summary>
        private string GetDiskVolumeSerialNumber()
        {
            ManagementClass mc = new ManagementClass("win32_NetworkAdapterConfiguration");
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
            // Get loads the instance's properties from WMI, and GetPropertyValue below reads from
            // what it loaded.
            disk.Get();
            return disk.GetPropertyValue("VolumeSerialNumber").ToString();
        }

        /// <summary>
        /// 获取CPU序列号
        /// </summary>
        private string GetCpuId()
        {
            string cpuId = null;
            ManagementClass mcProcessorid = new ManagementClass("win32_Processor");
            ManagementObjectCollection procInstances = mcProcessorid.GetInstances();
            // Each pass overwrites cpuId, so with several processors the last instance's ID is
            // returned, and with none the result is null.
            foreach (ManagementObject mo in procInstances)
            {
                cpuId = mo.Properties["Processorid"].Value.ToString();
            }
            return cpuId;
        }

        /// <summary>
        /// 根据网卡序列号获取机器码
        /// </summary>
        public string GetMachineNumByMac(string strMac)
        {
            string strNum = "NB" + strMac;
            strNum = ToMD5String(strNum);
            // Only the first eight bytes of the hash text are read. PadRight fills to 20 with '6',
            // and a negative 19-digit value, already 20 characters with its sign, is left
            // unchanged.
            return BitConverter.ToInt64(Encoding.Default.GetBytes(strNum), 0).ToString().PadRight(20, '6');
        }

        /// <summary>
        /// 根据机器码获取激活码
        /// </summary>
        public string GetRegisterNum(string strMNum)
        {
            string md5Str = ToMD5String(strMNum);

            string s = BitConverter.ToInt64(Encoding.Default.GetBytes(md5Str), 0).ToString();
            // This is the same conversion as the machine code, padded with '8' instead.
            return s.PadRight(20, '8');
        }

        /// <summary>
        /// RSA加密
        /// </summary>
        private string Encryption(string EncData)
        {
            CspParameters param = new CspParameters();
            // The key pair comes from the CSP key container of this name.
            param.KeyContainerName = "HsaibaoNB";   // KeyContainerName
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
            {
                byte[] b = Encoding.Default.GetBytes(EncData);
                return Convert.ToBase64String(rsa.Encrypt(b, false));
            }
        }

        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="DecData">密文</param>
        private string Decrypt(string DecData)
        {
            CspParameters param = new CspParameters();
            param.KeyContainerName = "HsaibaohsNB";   // KeyContainerName
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
            {
                byte[] b = Convert.FromBase64String(DecData);
                // Passing false selects PKCS#1 v1.5 padding rather than OAEP, matching the
                // encryption side.
                byte[] bDecData = rsa.Decrypt(b, false);

                return Encoding.Default.GetString(bDecData);
            }
        }


        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="str">待加密字符串</param>
        /// <returns>加密后的字符串</returns>
        public string ToMD5String(string str)
        {
            string p_strResu = str;
            string strResultstr = "";
            MD5 p_md5 = MD5.Create();
            byte[] addr;
            addr = p_md5.ComputeHash(Encoding.UTF8.GetBytes(p_strResu));
            for (int i = 0; i < addr.Length; i++)
            {
                // The "X" format writes no leading zero, so 0x0A becomes "A" and the result can be
                // shorter than 32 characters.
                strResultstr += addr[i].ToString("X");
            }

            return strResultstr.ToUpper();
        }
    }
}
