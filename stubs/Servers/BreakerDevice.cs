// Stand-in for the smart breakers on the RS485 bus behind the DTU (not real devices): reads the DTU
// frames that ZhiNengKaiGuan.send writes (0, DTU number, 0x17, then a Modbus RTU request: address,
// function, 4 data bytes, CRC) from the device end of a pty pair, and answers as a Modbus device
// does: a write (0x06) with its 8-byte echo, a read (0x03) with the registers, anything else with an
// exception. A frame with a wrong CRC gets no answer, as on a real bus.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

public static class BreakerDevice
{
    const int FRAME_LEN = 11;

    /// <summary>
    /// Register 0x000C of each breaker by (DTU number, bus address): 0x0000 on, 0x00FF off.
    /// </summary>
    static Dictionary<int, ushort> dicState = new Dictionary<int, ushort>();

    public static void Start(string strPty)
    {
        var stream = new FileStream(strPty, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 0);
        new Thread(() => Run(stream)) { IsBackground = true }.Start();
    }

    static void Run(FileStream stream)
    {
        var buf = new List<byte>();
        var read = new byte[256];
        while (true)
        {
            int n = stream.Read(read, 0, read.Length);
            if (n <= 0)
            {
                Thread.Sleep(50);
                continue;
            }
            for (int i = 0; i < n; i++)
                buf.Add(read[i]);
            while (buf.Count >= FRAME_LEN)
            {
                if (buf[0] != 0 || buf[2] != 0x17)
                {
                    buf.RemoveAt(0);
                    continue;
                }
                byte[] frame = buf.GetRange(0, FRAME_LEN).ToArray();
                buf.RemoveRange(0, FRAME_LEN);
                byte[] answer = Answer(frame[1], frame[3..FRAME_LEN]);
                Console.Error.WriteLine("bus " + Convert.ToHexString(frame) + " -> " + (answer == null ? "bad CRC, no answer" : Convert.ToHexString(answer)));
                if (answer != null)
                {
                    stream.Write(answer, 0, answer.Length);
                    stream.Flush();
                }
            }
        }
    }

    static byte[] WithCrc(byte[] data)
    {
        byte[] crc = ZhiNengKaiGuan.CRCCalc(data);
        byte[] ret = new byte[data.Length + 2];
        data.CopyTo(ret, 0);
        crc.CopyTo(ret, data.Length);
        return ret;
    }

    /// <summary>
    /// The answer to one Modbus request (address, function, register, value or count, CRC).
    /// </summary>
    static byte[] Answer(byte bDtu, byte[] request)
    {
        byte[] crc = ZhiNengKaiGuan.CRCCalc(request[0..6]);
        if (crc[0] != request[6] || crc[1] != request[7])
            return null;
        byte bAddress = request[0];
        byte bFunction = request[1];
        int reg = (request[2] << 8) | request[3];
        int value = (request[4] << 8) | request[5];
        int key = bDtu * 256 + bAddress;
        if (bFunction == 0x06)
        {
            if (reg == 0x000C)
                dicState[key] = (ushort)value;
            return WithCrc(request[0..6]);
        }
        if (bFunction == 0x03)
        {
            byte[] regs = Registers(bDtu, bAddress, key);
            if (value == 0 || (reg + value) * 2 > regs.Length)
                return WithCrc(new byte[] { bAddress, 0x83, 0x02 });
            var data = new byte[3 + value * 2];
            data[0] = bAddress;
            data[1] = 0x03;
            data[2] = (byte)(value * 2);
            Array.Copy(regs, reg * 2, data, 3, value * 2);
            return WithCrc(data);
        }
        return WithCrc(new byte[] { bAddress, (byte)(bFunction | 0x80), 0x01 });
    }

    /// <summary>
    /// The 0x1D registers of a breaker in the app's own CMD_KAI_GUAN_INFO layout, with plausible
    /// readings: 220 V, a few amperes, an energy total that grows through the day.
    /// </summary>
    static byte[] Registers(byte bDtu, byte bAddress, int key)
    {
        ushort wState;
        dicState.TryGetValue(key, out wState);
        bool isOn = wState == 0;
        // The same ID numbering as ZhiNengKaiGuan.getIDWithAddress.
        ushort wID = (ushort)(bDtu == 2 ? 6 + bAddress : bDtu == 3 ? 10 + bAddress : bAddress);
        var info = new CMD_KAI_GUAN_INFO
        {
            wAddress = bAddress,
            wType = 1,
            wVersionYingJIan = 1,
            wVersionRuanJian = 1,
            wState = wState,
            wState12V = 0,
            wMode = 0,
            wErrCode = 0,
            wDianLiu = (ushort)(isOn ? 3 + wID % 5 : 0),
            wDianYa = 220,
            wYouGongGongLv = (ushort)(isOn ? 660 + wID * 110 : 0),
            wWuGongGongLv = (ushort)(isOn ? 40 : 0),
            dwZongDianLiang = (uint)(13000 + wID * 100 + DateTime.Now.TimeOfDay.TotalMinutes / 4),
            wGongLvYinShu = 95,
            wPingLv = 50,
            wWenDu = 32,
        };
        return info.getBytes();
    }
}
