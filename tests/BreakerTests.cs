/*
 * Runs SceneMain through Player.RunScene and Player.Execute, whose returned text carries the log
 * ("485 send:" frames as hex, "485 rec type:<ID><function> data:" replies) and show dumps of the
 * scene tree. Each test then checks that text together with the ZhiNengKaiGuan and
 * LocalSaveKaiGuanData singletons. Row reads the rows of the breaker dialog, and Chart cuts chart
 * series out of a show line. Today derives a breaker's use today in tenths of a unit as the live
 * total minus the first saved entry dated today. Serial traffic goes through the fixture's
 * COM3/bus pty pair, or through a second pair created inside one test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// Breaker dialog, polling and totals, history charts, and the rules under them.
[Collection("app")]
public class BreakerTests
{
    /// <summary>
    /// Layout holding the dialog's rows; through ROW, find-by-path lands on the first row, which
    /// the tests below treat as 1F.
    /// </summary>
    const string LAY = "UIRoot/DialogKaiGuan(Clone)/objBG/layDianBiaoData";
    const string ROW = LAY + "/ItemKaiGuanData(Clone)";
    AppFixture fixture;

    public BreakerTests(AppFixture fixture)
    {
        this.fixture = fixture;
    }

    // SceneMain with the 综合楼 dialog opened by clicking its 3D label.
    static string OpenZongHeLou()
    {
        // Waits for the scene to start, moves the pointer, clicks the 3D label of the building,
        // waits again and appends a show dump; the returned text holds the log of all of it.
        return Player.RunScene("SceneMain", "wait 1", "mouse 100 100", "click Model/3DUI/objZonghe", "wait 1", "show");
    }

    // The series of the last show line holding name.
    static string[][] Chart(string strOut, string name, out string line)
    {
        // Last throws if no line contains name. Example: a line ending `data=[1,2;3]` gives
        // [["1","2"],["3"]], and an empty series gives an empty array.
        line = strOut.Split('\n').Last(l => l.Contains(name));
        string data = line.Substring(line.IndexOf("data=[") + 6).TrimEnd(']', '\r');
        return data.Split(';').Select(s => s.Split(',', StringSplitOptions.RemoveEmptyEntries)).ToArray();
    }

    static ItemKaiGuanData Row(int i)
    {
        // Rows 0 to 5 are the floors 1F to 6F and row 6 is the total row.
        return GameObject.Find(LAY).transform.GetChild(i).GetComponent<ItemKaiGuanData>();
    }

    /// <summary>
    /// Example: a live total of 1250 and a first entry today of 1200 give 50, which the dialog
    /// shows as 5度. Find returns null, and this throws, when no entry is dated today.
    /// </summary>
    static uint Today(byte id)
    {
        var list = LocalSaveKaiGuanData.Instance.saveData.dicStrAddress_listHistoryData[id.ToString()];
        return ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo[id].dwZongDianLiang - list.Find(m => m.time.Date == DateTime.Today).dwDianLiang;
    }

    [Fact]
    public void BuildingDialogSwitchesBreakersOnTheBus()
    {
        string strOut = OpenZongHeLou();
        // The write check below matches any frame whose four header bytes (DTU frame byte, DTU
        // number, 0x17 and bus address, eight hex digits) are followed by function 06.
        Assert.Contains("txtName | Text \"综合楼\"", strOut);
        // Breakers that read as on are not written when the dialog opens.
        Assert.DoesNotMatch("485 send:[0-9A-F]{8}06", strOut);
        // Seven rows: six floors plus the total.
        Assert.Equal(7, GameObject.Find(LAY).transform.childCount);
        uint dwSum = 0;
        for (byte i = 1; i <= 6; i++)
        {
            var item = Row(i - 1);
            Assert.Equal(i + "F", item.txtCengShu.text);
            // Each floor shows Today divided by ten, e.g. 123 becomes 12.3度; dwSum collects the
            // same values for the total row.
            Assert.Equal(Today(i) / 10.0f + "度", item.txtDianLiang.text);
            Assert.Equal("", item.txtGuZhang.text);
            Assert.True(item.togZiKaiGuan.isOn);
            dwSum += Today(i);
        }
        Assert.Equal("总计", Row(6).txtCengShu.text);
        Assert.Equal(dwSum / 10.0f + "度", Row(6).txtDianLiang.text);

        // 1F off: DTU frame 0, DTU 1, 0x17, address 1, write 000C=00FF, CRC; the device echoes it.
        strOut = Player.Execute("toggle " + ROW + "/togZiKaiGuan off") + Player.Execute("wait 1") + Player.Execute("show");
        // The toggle writes value 00FF to register 000C; the rec type 0106 below is ID 1 followed
        // by function 06.
        Assert.Contains("485 send:0001170106000C00FF0989", strOut);
        Assert.Contains("485 rec type:0106 data:000C00FF", strOut);
        // Only 1F's model switches to the off material; 2F keeps matKai.
        Assert.Contains("zonghelou1 | Renderer matGuan", strOut);
        Assert.Contains("zonghelou2 | Renderer matKai", strOut);

        // The total row switches every floor.
        Row(6).togZiKaiGuan.isOn = false;
        // Setting isOn in code fires onValueChanged just as a click does, so this writes all six
        // floors; 1.5 s gives time for the echo of ID 6, the last floor.
        strOut = Player.Execute("wait 1.5") + Player.Execute("show");
        Assert.Contains("485 rec type:0606 data:000C00FF", strOut);
        for (int i = 1; i <= 6; i++)
        {
            Assert.Contains("zonghelou" + i + " | Renderer matGuan", strOut);
        }

        // Closing scales the background to 0; the dialog reopened from the pool shows it whole. With
        // 2F read as off, the reopened total row shows off and writes only 2F, not every floor.
        Row(6).togZiKaiGuan.isOn = true;
        // Before closing, the total row is set back on; the stub setter fires only on a change, so
        // that line sends writes too.
        Player.Execute("click UIRoot/DialogKaiGuan(Clone)/objBG/btnClose");
        Player.Execute("wait 1");
        // wState 1 is what the dialog reads as off for ID 2 when it reopens.
        ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo[2].wState = 1;
        strOut = Player.Execute("click Model/3DUI/objZonghe") + Player.Execute("wait 1");
        // The pooled dialog comes back at full scale even though closing scaled its background to
        // 0.
        Assert.Equal(1f, GameObject.Find("UIRoot/DialogKaiGuan(Clone)/objBG").transform.localScale.x);
        Assert.Contains("485 send:0001170206000C00FF", strOut);
        Assert.DoesNotContain("485 send:0001170106000C00FF", strOut);
        Assert.False(Row(6).togZiKaiGuan.isOn);

        strOut = Player.Execute("click " + ROW + "/btnHistory") + Player.Execute("show");
        Assert.Contains("DialogHistoryDay(Clone)", strOut);
        // The history button of row 0 opens the day history of bus address 1.
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<DialogHistoryDay>().bAddress);
        ZhiNengKaiGuan.Instance.close();
    }

    [Fact]
    public void PollingSavesHistoryAndShowsTotals()
    {
        // Today's entries are removed first so that polling must create new ones; IDs 13 and 14
        // lose their device info so their reads find nothing.
        Player.RunScene("SceneMain", "wait 1");
        var zk = ZhiNengKaiGuan.Instance;
        var save = LocalSaveKaiGuanData.Instance.saveData.dicStrAddress_listHistoryData;
        foreach (var list in save.Values)
        {
            list.RemoveAll(m => m.time.Date == DateTime.Today);
        }
        // 食堂3F and 4F offline: their reads find no device info.
        zk.dicAddress_KaiGuanInfo.Remove(13);
        // Raising Time.timeScale lets the polling loop run many rounds during the wait; the
        // finally restores it so later tests run at normal speed.
        zk.dicAddress_KaiGuanInfo.Remove(14);
        Time.timeScale = 200;
        try
        {
            Player.Execute("wait 3");
        }
        finally
        {
            Time.timeScale = 1;
        }
        string strOut = Player.Execute("show");

        // Saved daily history: one entry today per online breaker (the first reading), on disk too.
        var saved = LitJson.JsonMapper.ToObject<SAVE_DATA_KAI_GUAN>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "SAVE_DATA_KAI_GUAN")));
        // The in-memory history is compared with the file in persistentDataPath. IDs 1 to 12 gain
        // one entry today and IDs 13 and 14 gain none.
        for (byte id = 1; id <= 14; id++)
        {
            int iCount = save[id.ToString()].Count(m => m.time.Date == DateTime.Today);
            Assert.Equal(id <= 12 ? 1 : 0, iCount);
            Assert.Equal(save[id.ToString()].Last().dwDianLiang, saved.dicStrAddress_listHistoryData[id.ToString()].Last().dwDianLiang);
        }
        // During hour 0 of the day, the use so far may still be zero.
        Assert.True(Today(1) > 0 || DateTime.Now.Hour == 0);

        // Building split that matches the ID mapping: IDs 1 to 6 are 综合楼 (DTU 1), 7 to 10 are 教学楼
        // (DTU 2), and 11 and 12 are the online 食堂 floors (DTU 3).
        uint dwZH = 0, dwJX = 0, dwST = 0;
        for (byte id = 1; id <= 12; id++)
        {
            if (id <= 6)
                dwZH += Today(id);
            else if (id <= 10)
                dwJX += Today(id);
            else
                dwST += Today(id);
        }
        // Carriage returns are stripped so that the newline between a building and its TextMesh
        // line matches on any line ending.
        Assert.Contains("objZonghe\n      txtDayYongdian | TextMesh \"" + (dwZH / 10f) + "\"", strOut.Replace("\r", ""));
        Assert.Contains("objJiaoxue\n      txtDayYongdian | TextMesh \"" + (dwJX / 10f) + "\"", strOut.Replace("\r", ""));
        Assert.Contains("objShitang\n      txtDayYongdian | TextMesh \"" + (dwST / 10f) + "\"", strOut.Replace("\r", ""));
        // The status text counts 12 breakers online and 2 offline, the two removed above.
        Assert.Equal("今日总用电量      " + ((dwZH + dwJX + dwST) / 10f) + "      度\n在线设备: 12  离线设备: 2", UIRootMain.Instance.txtZongDianLiang.text);

        // Ranking: the online breakers by today's use, ascending.
        string line;
        // The first series must be the twelve Today values sorted ascending and formatted in the
        // invariant culture; the labels include 食堂2F (ID 12) but not the offline 食堂3F.
        string[][] data = Chart(strOut, "chart | BarChart", out line);
        var expected = Enumerable.Range(1, 12).Select(id => Today((byte)id)).OrderBy(d => d).Select(d => (d / 10.0f).ToString(CultureInfo.InvariantCulture));
        Assert.Equal(expected, data[0]);
        Assert.Contains("食堂2F", line);
        Assert.DoesNotContain("食堂3F", line);
    }

    [Fact]
    public void HistoryChartsSwitchMonthAndDayViews()
    {
        OpenZongHeLou();
        var dic = LocalSaveKaiGuanData.Instance.saveData.dicStrAddress_listHistoryData;
        // avg works in long, so a falling total gives a negative value instead of wrapping.
        // Example: a first entry of 100, a last entry of 1000 and 6 entries give 150.
        Func<List<KAI_GUAN_HISTORY_DATA>, long> avg = l => ((long)l.Last().dwDianLiang - l[0].dwDianLiang) / l.Count;
        DateTime now = DateTime.Now, last = now.AddMonths(-1);
        string line;

        // Address 0 (the total row): the average line is the sum of every breaker's.
        Row(6).btnHistory.onClick.Invoke();
        // The total row opens the history with address 0; the first point of its second series
        // equals the sum of all breakers' averages divided by ten.
        string[][] data = Chart(Player.Execute("show"), "chart | LineChart", out line);
        Assert.Equal((dic.Values.Sum(avg) / 10.0f).ToString(CultureInfo.InvariantCulture), data[1][0]);
        Player.Execute("click UIRoot/DialogHistoryDay(Clone)/btnClose");

        var list = dic["1"];
        string strAvg = (avg(list) / 10.0f).ToString(CultureInfo.InvariantCulture);
        // The first row's chart covers the current month: the second series has one point per day
        // of the month, and each point is the breaker's average.
        data = Chart(Player.Execute("click " + ROW + "/btnHistory") + Player.Execute("show"), "chart | LineChart", out line);
        Assert.Contains("\"" + now.Year + "年" + now.Month + "月每日用电量统计(kWh)\"", line);
        Assert.Equal(DateTime.DaysInMonth(now.Year, now.Month), data[1].Length);
        Assert.All(data[1], s => Assert.Equal(strAvg, s));

        // Last month's toggle: each day is the next day's total minus that day's.
        string strOut = Player.Execute("toggle UIRoot/DialogHistoryDay(Clone)/arrTog/tog11 on") + Player.Execute("show");
        // For each day of last month, the expected value is the next day's saved total minus that
        // day's; Find throws if the history lacks one of these days, so the saved data must cover
        // all of last month and the first day of this month.
        data = Chart(strOut, "chart | LineChart", out line);
        Assert.Contains("\"" + last.Year + "年" + last.Month + "月每日用电量统计(kWh)\"", line);
        Assert.Contains("tog11 | Toggle on\n        Label | Text \"" + last.Year + "年" + last.Month + "月\"", strOut.Replace("\r", ""));
        int iDays = DateTime.DaysInMonth(last.Year, last.Month);
        Assert.Equal(iDays, data[0].Length);
        for (int d = 1; d <= iDays; d++)
        {
            DateTime t = new DateTime(last.Year, last.Month, d);
            uint dw = list.Find(m => m.time.Date == t.AddDays(1)).dwDianLiang - list.Find(m => m.time.Date == t).dwDianLiang;
            Assert.Equal((dw / 10.0f).ToString(CultureInfo.InvariantCulture), data[0][d - 1]);
        }

        // togMonth swaps to the month chart of the same breaker, togDay back.
        strOut = Player.Execute("toggle UIRoot/DialogHistoryDay(Clone)/togMonth on") + Player.Execute("show");
        // togMonth replaces the day dialog with the month dialog. The x axis lists all twelve
        // months, the first series has one point per completed month (now.Month - 1), and each
        // point of the second series is the average times 30, divided by ten.
        Assert.DoesNotContain("DialogHistoryDay(Clone)", strOut);
        data = Chart(strOut, "chart | LineChart", out line);
        Assert.Contains("DialogHistoryMonth(Clone)", strOut);
        Assert.Contains("\"" + now.Year + "年月度用电量统计(kWh)\" x=[1月,2月,3月,4月,5月,6月,7月,8月,9月,10月,11月,12月]", line);
        Assert.Equal(now.Month - 1, data[0].Length);
        Assert.All(data[1], s => Assert.Equal((avg(list) * 30 / 10.0f).ToString(CultureInfo.InvariantCulture), s));
        strOut = Player.Execute("toggle UIRoot/DialogHistoryMonth(Clone)/togDay on") + Player.Execute("show");
        Assert.DoesNotContain("DialogHistoryMonth(Clone)", strOut);
        Chart(strOut, "chart | LineChart", out line);
        Assert.Contains("\"" + now.Year + "年" + now.Month + "月每日用电量统计(kWh)\"", line);
        ZhiNengKaiGuan.Instance.close();
    }

    [Fact]
    public void CrcAndIdAddressMapping()
    {
        // These are CRC-16/MODBUS values, low byte first as Modbus RTU sends them; "123456789"
        // gives the standard check value 0x4B37, written here as 374B.
        Assert.Equal("C5CD", Convert.ToHexString(ZhiNengKaiGuan.CRCCalc(Convert.FromHexString("01030000000A"))));
        Assert.Equal("7687", Convert.ToHexString(ZhiNengKaiGuan.CRCCalc(Convert.FromHexString("1103006B0003"))));
        Assert.Equal("374B", Convert.ToHexString(ZhiNengKaiGuan.CRCCalc(Encoding.ASCII.GetBytes("123456789"))));

        Player.RunScene("SceneMain");
        var zk = ZhiNengKaiGuan.Instance;
        byte bDtu;
        // The expected mapping is ID to (DTU, bus address): IDs 1 to 6 are DTU 1 addresses 1 to 6,
        // IDs 7 to 10 are DTU 2 addresses 1 to 4, and IDs 11 to 14 are DTU 3 addresses 1 to 4.
        var expected = new Dictionary<byte, (byte, byte)> { { 1, (1, 1) }, { 6, (1, 6) }, { 7, (2, 1) }, { 10, (2, 4) }, { 11, (3, 1) }, { 14, (3, 4) } };
        foreach (var pair in expected)
        {
            Assert.Equal(pair.Value.Item2, zk.getAddressWithID(pair.Key, out bDtu));
            Assert.Equal(pair.Value.Item1, bDtu);
        }
        // Every ID maps to an address and back; DTU 0 and DTU 4 map to no ID and give 0.
        for (byte id = 1; id <= 14; id++)
        {
            byte bAddress = zk.getAddressWithID(id, out bDtu);
            Assert.Equal(id, zk.getIDWithAddress(bDtu, bAddress));
        }
        Assert.Equal(0, zk.getIDWithAddress(0, 1));
        Assert.Equal(0, zk.getIDWithAddress(4, 1));
    }

    [Fact]
    public void RecvFramesByFunctionAndDropsBadOnes()
    {
        Player.RunScene("SceneMain", "wait 0.5");
        var zk = ZhiNengKaiGuan.Instance;
        // The port is opened here directly by the relative name COM3, which lies in the fixture's
        // working folder. bSendDTUAddress 2 makes replies count for DTU 2.
        zk.sp = new SerialPort("COM3", 115200);
        zk.sp.Open();
        zk.bSendDTUAddress = 2;
        // A buffer size of 0 makes each write reach the pty at once, so the scene sees exactly the
        // pieces the test writes.
        using var bus = new FileStream(Path.Combine(fixture.strDir, "run", "bus"), FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 0);
        Func<byte[], byte[]> withCrc = b => b.Concat(ZhiNengKaiGuan.CRCCalc(b)).ToArray();
        Func<byte[], string> put = f =>
        {
            bus.Write(f);
            return Player.Execute("wait 0.3");
        };
        // A read reply is 01 03 3A, then the 58 info bytes, then a 2-byte CRC: 3 + 58 + 2 = 63
        // bytes, which matches recvLen:63 below.
        Func<byte, uint, byte[]> reply = (bEcho, dw) =>
        {
            var info = new CMD_KAI_GUAN_INFO { wAddress = bEcho, wState = 1, dwZongDianLiang = dw };
            return withCrc(new byte[] { 1, 3, 0x3A }.Concat(info.getBytes()).ToArray());
        };
        // Five more than the saved last total, so the new reading is newer than the history.
        uint dwNow = LocalSaveKaiGuanData.Instance.saveData.dicStrAddress_listHistoryData["7"].Last().dwDianLiang + 5;

        // A read reply (3 + 0x3A + 2 bytes) in two pieces: taken once whole, bus address 1 of DTU 2 is ID 7.
        byte[] frame = reply(1, dwNow);
        // Twenty bytes alone produce no rec line; the other 43 bytes complete the frame.
        string strOut = put(frame[..20]);
        Assert.DoesNotContain("485 rec", strOut);
        strOut = put(frame[20..]) + Player.Execute("show");
        Assert.Contains("recvLen:63 lenData:63", strOut);
        Assert.Equal(dwNow, zk.dicAddress_KaiGuanInfo[7].dwZongDianLiang);
        // The register address 1 from the bus is rewritten to ID 7, and wState 1 turns the model
        // to the off material.
        Assert.Equal(7, zk.dicAddress_KaiGuanInfo[7].wAddress);
        Assert.Contains("jiaoxuelou1 | Renderer matGuan", strOut);

        // A write echo is 8 bytes, an exception reply 5; an echo whose last 2 bytes come later is read whole.
        byte[] echo = withCrc(Convert.FromHexString("0106000C00FF"));
        // The echo is 8 bytes, 6 data plus the CRC; the first 6 alone are held until the CRC
        // arrives. The exception reply 01 83 02 plus CRC is 5 bytes and logs type 0783.
        Assert.DoesNotContain("485 rec", put(echo[..6]));
        Assert.Contains("485 rec type:0706 data:000C00FF", put(echo[6..]));
        Assert.Contains("485 rec type:0783 data:02", put(withCrc(Convert.FromHexString("018302"))));

        // A read reply whose register holds another address is dropped.
        strOut = put(reply(2, dwNow + 9));
        // The register holds address 2 while the reply came from address 1, so the frame is
        // dropped and the total keeps dwNow.
        Assert.Contains("地址校验失败", strOut);
        Assert.DoesNotContain("485 rec", strOut);
        Assert.Equal(dwNow, zk.dicAddress_KaiGuanInfo[7].dwZongDianLiang);

        // A device of its own that answers after 2 s: the next request still waits the whole 3 s.
        zk.close();
        // A second socat pair, COM9 and bus9, acts as a device that the test answers by hand.
        string dir = Path.Combine(fixture.strDir, "run");
        var socat = Process.Start("socat", "pty,raw,echo=0,link=" + dir + "/COM9 pty,raw,echo=0,link=" + dir + "/bus9");
        try
        {
            for (int i = 0; i < 50 && !File.Exists(dir + "/bus9"); i++)
                Thread.Sleep(100);
            zk.sp = new SerialPort(dir + "/COM9", 115200);
            zk.sp.Open();
            using var device = new FileStream(dir + "/bus9", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 0);
            zk.send("01", "06", "000C0000");
            // The answer to the first request comes after 2 s. The second request still times out
            // only between 2.5 s and 3.5 s after it was sent, so its 3 s wait starts from its own
            // send.
            Player.Execute("wait 2");
            device.Write(withCrc(Convert.FromHexString("0106000C0000")));
            zk.send("02", "06", "000C0000");
            strOut = Player.Execute("wait 2.5");
            Assert.Contains("485 rec type:0106", strOut);
            Assert.DoesNotContain("TIMEOUT", strOut);
            Assert.Contains("TIMEOUT", Player.Execute("wait 1"));

            // A bad CRC drops the frame and closes the port.
            device.Write(Convert.FromHexString("0106000C00FF0000"));
            // The CRC bytes 0000 do not match, so the frame is dropped and zk.sp becomes null.
            strOut = Player.Execute("wait 0.3");
            Assert.Contains("校验失败", strOut);
            Assert.DoesNotContain("485 rec", strOut);
            Assert.Null(zk.sp);
        }
        finally
        {
            // close runs again in case an assertion failed while the port was open; killing socat
            // removes the COM9 pair.
            zk.close();
            socat.Kill();
            socat.WaitForExit();
        }
    }

    [Fact]
    public void LocalSaveDifferencesTodayAndAverages()
    {
        var local = new LocalSaveKaiGuanData();
        Func<(DateTime, uint)[], List<KAI_GUAN_HISTORY_DATA>> make = a => a.Select(x => new KAI_GUAN_HISTORY_DATA { time = x.Item1, dwDianLiang = x.Item2 }).ToList();
        DateTime today = DateTime.Today, jan30 = new DateTime(2024, 1, 30);
        var dic = local.saveData.dicStrAddress_listHistoryData;
        // Entry 1 holds six totals: 100, then 130 the next day, 170 the day after, 160 the day
        // after that, 400 on a day in the following month, and 1000 today.
        dic["1"] = make(new[] { (jan30, 100u), (jan30.AddDays(1), 130u), (jan30.AddDays(2), 170u), (jan30.AddDays(3), 160u), (new DateTime(2024, 3, 5), 400u), (today, 1000u) });
        dic["2"] = make(new[] { (today.AddDays(-2), 50u), (today.AddDays(-1), 80u) });
        dic["3"] = make(new[] { (today.AddDays(-1), 70u) });
        dic["4"] = make(new[] { (today.AddDays(-2), 500u), (today.AddDays(-1), 400u) });

        // Day: the next day's total minus this day's; a drop, a missing day or address gives 0.
        Assert.Equal(30u, local.getHistoryDianLiangByDay(1, jan30));
        // 130 - 100 = 30 and 170 - 130 = 40. The next day falls from 170 to 160, so it gives 0,
        // and the day with no next entry gives 0.
        Assert.Equal(40u, local.getHistoryDianLiangByDay(1, jan30.AddDays(1)));
        Assert.Equal(0u, local.getHistoryDianLiangByDay(1, jan30.AddDays(2)));
        Assert.Equal(0u, local.getHistoryDianLiangByDay(1, jan30.AddDays(3)));
        Assert.Equal(0u, local.getHistoryDianLiangByDay(5, jan30));
        // Month: the next month's first total minus this month's first.
        Assert.Equal(70u, local.getHistoryDianLiangByMonth(1, jan30));
        // The first month gives 170 - 100 = 70 and the next gives 400 - 170 = 230. The month after
        // 400 has no following month's entry and gives 0, and a month before any entry also gives
        // 0.
        Assert.Equal(230u, local.getHistoryDianLiangByMonth(1, new DateTime(2024, 2, 15)));
        Assert.Equal(0u, local.getHistoryDianLiangByMonth(1, new DateTime(2024, 3, 1)));
        Assert.Equal(0u, local.getHistoryDianLiangByMonth(1, new DateTime(2023, 12, 1)));

        // Today: the reading minus today's first; no entry today, or a reading below it, gives the reading.
        Assert.Equal(25u, local.getDianLiangTotay(1, 1025));
        // Against today's 1000: 1025 gives 25, 1000 gives 0, and 900 is below it and gives 900. ID
        // 2 has no entry today and ID 9 has no list at all, so both give the reading.
        Assert.Equal(0u, local.getDianLiangTotay(1, 1000));
        Assert.Equal(900u, local.getDianLiangTotay(1, 900));
        Assert.Equal(1234u, local.getDianLiangTotay(2, 1234));
        Assert.Equal(77u, local.getDianLiangTotay(9, 77));

        // Averages: (last - first) / entries; one entry or a falling total gives 0; address 0 sums.
        Assert.Equal(150u, local.getAverageDay(1));
        // ID 1 gives (1000 - 100) / 6 = 150 and ID 2 gives (80 - 50) / 2 = 15, so address 0 gives
        // 165. The month averages are 30 times these: 4500 and 4950.
        Assert.Equal(15u, local.getAverageDay(2));
        Assert.Equal(0u, local.getAverageDay(3));
        Assert.Equal(0u, local.getAverageDay(4));
        Assert.Equal(165u, local.getAverageDay(0));
        Assert.Equal(4500u, local.getAverageMonth(1));
        Assert.Equal(4950u, local.getAverageMonth(0));
    }

    [Fact]
    public void FaultBitsShowAsTexts()
    {
        OpenZongHeLou();
        var zk = ZhiNengKaiGuan.Instance;
        // The payload is the info bytes preceded by their length, CMD_KAI_GUAN_INFO.getBytes with
        // an ID, a fault code and the current total.
        Func<byte, ushort, byte[]> data = (id, err) =>
        {
            var b = new CMD_KAI_GUAN_INFO { wAddress = id, wErrCode = err, dwZongDianLiang = zk.dicAddress_KaiGuanInfo[id].dwZongDianLiang }.getBytes();
            return new[] { (byte)b.Length }.Concat(b).ToArray();
        };
        // One bit a reply, each reply's text closed by '|'.
        for (int i = 0; i < 14; i++)
        {
            // Bits 0 to 13 give the fourteen texts in the expected string, from 过流跳闸 to 12V供电故障.
            Assert.True(zk.DispatchEvent("0103", data(1, (ushort)(1 << i))));
            Row(0).txtGuZhang.text += "|";
        }
        // 0x0104 sets bits 2 and 8 (欠压跳闸, 过压报警). 0x4000 is bit 14, which adds no text but still
        // turns zonghelou3 to matErr.
        Assert.True(zk.DispatchEvent("0203", data(2, 0x0104)));
        Assert.True(zk.DispatchEvent("0303", data(3, 0x4000)));
        // A payload one byte short is refused.
        zk.DispatchEvent("0403", data(4, 0x0001)[..^1]);
        // The short payload for ID 4 changes nothing: its code stays 0 and its model keeps matKai.
        Assert.Equal("过流跳闸| 过压跳闸| 欠压跳闸| 过载跳闸| 电量用完跳闸| 过温跳闸| 短路跳闸| 漏电跳闸| 过压报警| 欠压报警| 失压报警| 过温预警| 电量不足预警| 12V供电故障|", Row(0).txtGuZhang.text);
        Assert.Equal(" 欠压跳闸 过压报警", Row(1).txtGuZhang.text);
        Assert.Equal("", Row(2).txtGuZhang.text);
        Assert.Equal("", Row(3).txtGuZhang.text);
        Assert.Equal(0, zk.dicAddress_KaiGuanInfo[4].wErrCode);
        string strOut = Player.Execute("show");
        Assert.Contains("zonghelou1 | Renderer matErr", strOut);
        Assert.Contains("zonghelou3 | Renderer matErr", strOut);
        Assert.Contains("zonghelou4 | Renderer matKai", strOut);
        zk.close();
    }
}
