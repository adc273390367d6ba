// Stand-in for the devices that SamePort talks to (they can't be had here). It plays one or more
// devices on loopback, written from the frame and memory layout in SamePort's MessageSwitch.cs and
// the command classes: 0xff device information, 0x01 password, 0x83 read 256 bytes, 0x82 write.
//
// Usage: mono DeviceStandIn.exe DEVICES.txt [devicePort=6000] [programPort=6001] [broadcast=127.255.255.255]
// DEVICES.txt, one line each:
//   device IP NAME PASSWORD MODEL VERSION       e.g. device 127.0.0.2 pump-a 1234 RTU-2000 V1.00
//   alarm YEAR MONTH DAY HOUR MINUTE SECOND TYPE CHANNEL VALUE   (a record of the device above; YEAR since 2000)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    class Device
    {
        const uint MemoryBase = 0x0801E800;      // alarm records
        const uint SysInfoAddress = 0x0801F400;  // system settings: name 16 bytes, password 4 bytes
        readonly byte[] memory = new byte[4096];
        readonly string model, version;
        int alarmCount;
        public Socket Socket;
        public string Ip;

        public Device(string ip, string name, string password, string model, string version)
        {
            Ip = ip;
            this.model = model;
            this.version = version;
            Put(SysInfoAddress, Fixed(name, 16));
            Put(SysInfoAddress + 16, Fixed(password, 4));
        }

        // fields: "alarm" YEAR MONTH DAY HOUR MINUTE SECOND TYPE CHANNEL VALUE
        public void AddAlarm(string[] fields)
        {
            byte[] record = new byte[10];
            for (int i = 0; i < 8; i++)
                record[i] = byte.Parse(fields[i + 1]);
            BitConverter.GetBytes(ushort.Parse(fields[9])).CopyTo(record, 8);
            Put(MemoryBase + (uint)(10 * alarmCount++), record);
        }

        static byte[] Fixed(string text, int length)
        {
            byte[] bytes = new byte[length];
            Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, length), bytes, 0);
            return bytes;
        }

        void Put(uint address, byte[] data)
        {
            Array.Copy(data, 0, memory, address - MemoryBase, data.Length);
        }

        byte[] Get(uint address, int length)
        {
            byte[] data = new byte[length];
            Array.Copy(memory, address - MemoryBase, data, 0, length);
            return data;
        }

        public byte[] InfoFrame()
        {
            byte[] info = new byte[29];
            Array.Copy(Get(SysInfoAddress, 16), info, 16);
            Array.Copy(Fixed(model, 8), 0, info, 16, 8);
            Array.Copy(Fixed(version, 5), 0, info, 24, 5);
            return Frame(0xff, 0, info);
        }

        // The reply to one request frame, or null when the frame is not valid.
        public byte[] Answer(byte[] f, int n)
        {
            if (n < 9 || f[0] != 0x23 || (f[6] << 8 | f[7]) + 9 != n)
                return null;
            byte xor = 0;
            for (int i = 1; i < n - 1; i++)
                xor ^= f[i];
            if (xor != f[n - 1])
                return null;
            uint address = (uint)(f[2] << 24 | f[3] << 16 | f[4] << 8 | f[5]);
            byte[] data = new byte[n - 9];
            Array.Copy(f, 8, data, 0, data.Length);
            Console.WriteLine("{0} <- 0x{1:x2} 0x{2:X8} {3} bytes", Ip, f[1], address, data.Length);
            switch (f[1])
            {
                case 0xff:
                    return InfoFrame();
                case 0x01:
                    bool correct = data.SequenceEqual(Get(SysInfoAddress + 16, 4));
                    return Frame(0x01, address, new byte[] { (byte)(correct ? 1 : 0) });
                case 0x83:
                    return Frame(0x83, address, Get(address, 256));
                case 0x82:
                    Put(address, data);
                    return Frame(0x82, address, new byte[] { 1 });
            }
            return null;
        }

        static byte[] Frame(byte cmd, uint address, byte[] data)
        {
            byte[] frame = new byte[data.Length + 9];
            frame[0] = 0x23;
            frame[1] = cmd;
            frame[2] = (byte)(address >> 24); frame[3] = (byte)(address >> 16); frame[4] = (byte)(address >> 8); frame[5] = (byte)address;
            frame[6] = (byte)(data.Length >> 8); frame[7] = (byte)data.Length;
            data.CopyTo(frame, 8);
            for (int i = 1; i < frame.Length - 1; i++)
                frame[frame.Length - 1] ^= frame[i];
            return frame;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int devicePort = args.Length > 1 ? int.Parse(args[1]) : 6000;
            int programPort = args.Length > 2 ? int.Parse(args[2]) : 6001;
            IPAddress broadcast = IPAddress.Parse(args.Length > 3 ? args[3] : "127.255.255.255");
            List<Device> devices = new List<Device>();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 6 && w[0] == "device")
                    devices.Add(new Device(w[1], w[2], w[3], w[4], w[5]));
                else if (w.Length == 10 && w[0] == "alarm")
                    devices[devices.Count - 1].AddAlarm(w);
            }

            // Broadcasts reach only a socket bound to 0.0.0.0; every device answers them from its own address.
            Socket all = Bind(IPAddress.Any, devicePort);
            foreach (Device device in devices)
            {
                device.Socket = Bind(IPAddress.Parse(device.Ip), devicePort);
                Device d = device;
                new Thread(() => Serve(d.Socket, new[] { d })).Start();
                d.Socket.SendTo(d.InfoFrame(), new IPEndPoint(broadcast, programPort));
            }
            Console.WriteLine("{0} device(s) on port {1}, announced to {2}:{3}", devices.Count, devicePort, broadcast, programPort);
            Serve(all, devices.ToArray());
        }

        static Socket Bind(IPAddress address, int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.EnableBroadcast = true;
            socket.Bind(new IPEndPoint(address, port));
            return socket;
        }

        static void Serve(Socket socket, Device[] devices)
        {
            byte[] buffer = new byte[1024];
            while (true)
            {
                EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                int n = socket.ReceiveFrom(buffer, ref sender);
                foreach (Device device in devices)
                {
                    byte[] answer = device.Answer(buffer, n);
                    if (answer != null)
                        device.Socket.SendTo(answer, sender);
                }
            }
        }
    }
}
