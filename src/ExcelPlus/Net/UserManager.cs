/*
 * Keeps the server's static user registry and its list of pending logins. AddLoginEndPoint first
 * records an endpoint. ValidateLogin then checks that the endpoint is pending and that the
 * credentials match Ins.IpAccount and Ins.IpPassword, binds the endpoint to an existing user in
 * Users, and removes it from the pending list. Other helpers pack user ids into byte arrays, two
 * bytes each with the low byte first, and unpack them. UserCollection finds users by a linear scan
 * on id.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace ExcelPlus.Net
{
    internal class UserManager
    {
        /// <summary>
        /// IP集合，键是IP地址，值是写入时间
        /// </summary>
        private static Dictionary<IPEndPoint, long> loginEndPoints = new Dictionary<IPEndPoint, long>();

        /// <summary>
        /// 下一个可以分配的连接ID
        /// </summary>
        public static short NextId = 0;

        /// <summary>
        /// 设置本机终结点
        /// </summary>
        public static IPEndPoint LocalEndPoint
        { get; set; }

        /// <summary>
        /// Users[x] with an int x indexes by position, while a short x selects UserCollection's
        /// lookup by id.
        /// </summary>
        public static UserCollection Users = new UserCollection();

        /// <summary>
        /// 添加用户到表中
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public static void AddUser(short id, string name)
        {
            Users.Add(new User(id, name));
        }

        /// <summary>
        /// 将IP终结点添加到集合中，用于登录
        /// </summary>
        /// <param name="ipe"></param>
        public static void AddLoginEndPoint(IPEndPoint ipe)
        {
            Monitor.Enter(loginEndPoints);
            // A repeated call for the same endpoint keeps its first timestamp.
            if (!loginEndPoints.ContainsKey(ipe))
            {
                loginEndPoints.Add(ipe, DateTime.Now.Ticks);
            }
            Monitor.Exit(loginEndPoints);
        }

        /// <summary>
        /// 验证登录权限
        /// </summary>
        /// <param name="ipAccount">账户</param>
        /// <param name="ipPassword">密码</param>
        /// <param name="userId">登录的id</param>
        public static bool ValidateLogin(IPEndPoint ipe, string ipAccount, string ipPassword, short userId)
        {
            // The lock covers only this if statement. Monitor is reentrant, so the nested
            // Monitor.Enter below on the same object by the same thread does not block.
            lock (loginEndPoints)
            if (loginEndPoints.ContainsKey(ipe))
            {
                if (ipAccount == Ins.IpAccount && ipPassword == Ins.IpPassword)
                {
                    bool state = false;
                    Monitor.Enter(loginEndPoints);
                    // A userId of zero or less returns false and leaves the endpoint pending; a
                    // positive id must already be in Users, or the login fails.
                    if (userId > 0)
                    {
                        int index = Users.GetIndex(userId);
                        if (index < 0)
                        {
                            Monitor.Exit(loginEndPoints);
                            return false;
                        }
                        Users[index].IP = ipe;
                        Users[index].Online = true;
                        // Removing the endpoint makes the login one-time: another ValidateLogin
                        // from it fails until AddLoginEndPoint records it again.
                        loginEndPoints.Remove(ipe);
                        state = true;//成功添加
                    }
                    Monitor.Exit(loginEndPoints);
                    return state;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 for an unknown id, 0 when the user has no endpoint yet, and 1 with ip set
        /// when it has one.
        /// </summary>
        public static int GetUserEndPoint(short id, out IPEndPoint ip)
        {
            ip = null;
            int index = Users.GetIndex(id);
            if (index < 0)
            {
                ip = null;
                return -1;
            }
            else
            {
                ip = Users[index].IP;
                if (ip == null)
                    return 0;
                else return 1;
            }
        }

        public static void ClearUsers()
        {
            Users.Clear();
        }

        public static byte[] GetUserIdBytes()
        {
            // Each id takes two bytes, low byte first: id 258 becomes 0x02, 0x01.
            byte[] buffer = new byte[Users.Count * 2];
            for (int i = 0; i < Users.Count; i++)
            {
                buffer[2 * i] = (byte)Users[i].Id;
                buffer[2 * i + 1] = (byte)(Users[i].Id >> 8);
            }
            return buffer;
        }

        public static byte[] RemoveUserId(byte[] oldIds, short id)
        {
            // oldIds must have even length, since a 16-bit value is read at every even offset, and
            // its ids must be ascending for Array.BinarySearch. BitConverter uses the machine's
            // byte order, which matches the low-byte-first packing on little-endian hardware.
            short[] user = new short[oldIds.Length / 2];
            int l = 0;
            for (l = 0; l < oldIds.Length; l += 2)
            {
                user[l / 2] = BitConverter.ToInt16(oldIds, l);
            }
            int k = Array.BinarySearch(user, id);
            if (k < 0)
            {
                // An absent id returns the same array instance, not a copy.
                return oldIds;
            }
            byte[] buffer = new byte[oldIds.Length - 2];
            // Copies the bytes on either side of the pair at 2*k. Removing 5 from ids 1,5,9 gives
            // k=1: bytes 0..1 are kept and bytes 4..5 move to offset 2, leaving 1,9.
            Buffer.BlockCopy(oldIds, 0, buffer, 0, 2 * k);
            Buffer.BlockCopy(oldIds, 2 * k + 2, buffer, 2 * k, oldIds.Length - k * 2 - 2);
            return buffer;
        }

        public static List<short> BytesToIds(byte[] buffer)
        {
            List<short> ids = new List<short>();
            // An odd trailing byte is ignored, and the sum is cast to short, so 0xFF,0xFF becomes
            // -1.
            short[] users = new short[buffer.Length / 2];
            for (int i = 0; i < users.Length; i++)
            {
                users[i] = (short)(buffer[2 * i] + (buffer[2 * i + 1] << 8));
            }
            ids.AddRange(users);
            return ids;
        }

        public static byte[] IdsToBytes(List<short> ids)
        {
            byte[] buffer = new byte[ids.Count * 2];
            for (int i = 0; i < ids.Count; i++)
            {
                // Inverse of BytesToIds, using the same low-byte-first layout.
                buffer[2 * i] = (byte)ids[i];
                buffer[2 * i + 1] = (byte)(ids[i] >> 8);
            }
            return buffer;
        }
    }

    /// <summary>
    /// 为服务器保存用户资料
    /// </summary>
    internal class UserCollection : List<User>
    {
        /// <summary>
        /// 获取某id的用户，如果没有返回null
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public User this[short id]
        {
            // Returns the first user with the id, or null; any later user with the same id is
            // never returned.
            get
            {
                foreach (User user in this)
                {
                    if (user.Id == id)
                    {
                        return user;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 获取指定id的索引
        /// </summary>
        /// <param name="id"></param>
        /// <returns>成功时返回索引，失败时返回-1</returns>
        public int GetIndex(short id)
        {
            // Gives the position of the first match, for use with the list's int indexer.
            int index = 0;
            foreach (User user in this)
            {
                if (user.Id == id)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// 集合中是否存在指定ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsId(short id)
        {
            foreach (User user in this)
            {
                if (user.Id == id)
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal class User
    {
        private short id;
        public short Id
        {
            get { return id; }
            set { id = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private IPEndPoint ip;
        public IPEndPoint IP
        {
            get { return ip; }
            set { ip = value; }
        }

        private bool online;
        public bool Online
        {
            get { return online; }
            set { online = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public User(short id, string name)
        {
            this.id = id;
            this.name = name;
        }
        /// <summary>
        /// 带有IP给构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="ip"></param>
        public User(short id, string name, IPEndPoint ip)
        {
            this.id = id;
            this.name = name;
            this.ip = ip;
        }
        /// <summary>
        /// 带在线属性的构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="ip"></param>
        /// <param name="online"></param>
        public User(short id, string name, IPEndPoint ip, bool online)
        {
            this.id = id;
            this.name = name;
            this.ip = ip;
            this.online = online;
        }
    }
}
