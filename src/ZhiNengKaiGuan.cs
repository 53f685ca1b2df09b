/*
 * Drives switch devices on an RS-485 link reached through DTU gateways using Modbus-style frames,
 * and keeps a daily energy history per device on disk. Write requests queued by send(string, ...)
 * go out from Update one at a time, each prefixed with a DTU number and channel byte. Update then
 * waits until Recv parses a CRC-checked reply or 3 s pass. Parsed replies are keyed by logical ID
 * plus function code and dispatched to the listeners that initZhiNengKaiGuan registers; these
 * decode them into updateKaiGuanInfo. Read requests never reach the bus and are answered locally
 * from the stored history, which LocalSaveKaiGuanData also turns into daily, monthly and average
 * usage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// State shared across calls: send sets bSendDTUAddress, which Recv reads, and isRecving and
/// fRecvTime gate Update so that only one request is outstanding at a time.
/// </summary>
public class ZhiNengKaiGuan : SingletonBase<ZhiNengKaiGuan>
{
	/// <summary>
	/// A parsed reply waiting in poolsRecv: strType is the listener key and data is the frame
	/// without address, function code and CRC.
	/// </summary>
	public class TCP_Package
	{
		public string strType;
		/// <summary>
		/// Recv replaces this default buffer with an exact-size copy of the payload.
		/// </summary>
		public byte[] data = new byte[REC_LEN_MAX];
	}

	public SerialPort sp;
	const int REC_LEN_MAX = 1024;
	/// <summary>
	/// Third byte of every outgoing frame, after the zero byte and the DTU number; it is not
	/// covered by the CRC.
	/// </summary>
	const byte XIN_DAO = 0x17;

	/// <summary>
	/// In milliseconds; used as the serial ReadTimeout and, divided by 1000, as the reply wait in
	/// seconds.
	/// </summary>
	const int TIMEOUT = 3000;

	public const string RW_READ = "03";
	public const string RW_WRITE = "06";

	//合闸
	public const string WRITE_KG_KAI = "000C0000";
	//分闸
	public const string WRITE_KG_GUAN = "000C00FF";

	//读取开关状态
	public const string READ_KG_STATE = "0000001D";

	/// <summary>
	/// Keeps a partial frame across Update calls; only the first recvLen bytes are valid, and
	/// consumed frames are shifted out.
	/// </summary>
	byte[] recvBuf = new byte[REC_LEN_MAX];

	/// <summary>
	/// Reset only by InitSerialPort, so a partial frame left when the port closes is discarded on
	/// reopen.
	/// </summary>
	int recvLen = 0;

	/// <summary>
	/// Keys are the hex string of logical ID plus function code, built with the same helper in Recv
	/// and initZhiNengKaiGuan so they match.
	/// </summary>
	public Dictionary<string, Action<byte[]>> listeners = new Dictionary<string, Action<byte[]>>();

	/// <summary>
	/// Keyed by logical ID starting at 1; seeded by initZhiNengKaiGuan, replaced by
	/// updateKaiGuanInfo and read by the local read path in send.
	/// </summary>
	public Dictionary<byte, CMD_KAI_GUAN_INFO> dicAddress_KaiGuanInfo = new Dictionary<byte, CMD_KAI_GUAN_INFO>();

	static readonly string szErrorMessage = "Action Error, type:{0} Error:{1}, {2}";

	public Queue<TCP_Package> poolsRecv = new Queue<TCP_Package>();
	/// <summary>
	/// Holds unframed requests whose first byte is the logical ID; send overwrites that byte with
	/// the bus address.
	/// </summary>
	public Queue<byte[]> poolsSend = new Queue<byte[]>();

	System.Action<CMD_KAI_GUAN_INFO> _actionUpdateInfo;

	/// <summary>
	/// Valid for a reply only because Update sends nothing new while isRecving is true.
	/// </summary>
	public byte bSendDTUAddress;

	bool isRecving = false;

	float fRecvTime = 0;

	/// <summary>
	/// dtu发过来的485设备地址转换成 对应的地址
	/// </summary>
	/// <param name="bSendDTUAddress"></param>
	/// <param name="bRecvAddress"></param>
	/// <returns></returns>
	public byte getIDWithAddress(byte bSendDTUAddress, byte bRecvAddress)
	{
		if (bSendDTUAddress == 1)
		{
			return bRecvAddress;
		}
		if (bSendDTUAddress == 2)
		{
			return (byte)(6 + bRecvAddress);
		}
		if (bSendDTUAddress == 3)
		{
			return (byte)(10 + bRecvAddress);
		}
		return 0;
	}

	/// <summary>
	/// 传入的ID转换成485的地址
	/// </summary>
	/// <param name="bID"></param>
	/// <param name="bDTUAddress"></param>
	/// <returns></returns>
	public byte getAddressWithID(byte bID, out byte bDTUAddress)
	{
		byte bAddress = 0;
		if (bID <= 6)
		{
			bDTUAddress = 1;
			bAddress = bID;
		}
		else if (bID <= 10)
		{
			bDTUAddress = 2;
			bAddress = (byte)(bID - 6);
		}
		else
		{
			bDTUAddress = 3;
			bAddress = (byte)(bID - 10);
		}
		return bAddress;
	}

	void Update()
	{
		// Recv returning true means at least one frame was consumed, which ends the wait so the
		// next request may be sent.
		if (sp != null && sp.IsOpen &&
			sp.BytesToRead > 0 &&
			Recv())
		{
			isRecving = false;
			fRecvTime = 0;
		}
		// Only one reply is dispatched per frame; a backlog drains over later frames.
		var tcppackage = poolsRecv.Count > 0 ? poolsRecv.Dequeue() : null;
		if (tcppackage != null)
		{
			ZENDENIA.zendeniaShow(false, "485 rec type:" + tcppackage.strType + " data:" + ZENDENIA.getHexStringWithArrByte(tcppackage.data));
			if (!DispatchEvent(tcppackage.strType, tcppackage.data))
			{
				ZENDENIA.zendeniaShow(false, "485 rec no callback! type:" + tcppackage.strType + " data:" + ZENDENIA.getHexStringWithArrByte(tcppackage.data));
			}
		}
		if (!isRecving)
		{
			// A request whose send fails is dropped, not requeued, and the wait is not started.
			var arrSendBData = poolsSend.Count > 0 ? poolsSend.Dequeue() : null;
			if (arrSendBData != null)
			{
				if (send(arrSendBData))
				{
					isRecving = true;
				}
			}
		}
		else
		{
			fRecvTime += Time.deltaTime;
			// Once 3 s pass without a consumed frame, the wait is dropped and the next queued
			// request goes out.
			if (fRecvTime > TIMEOUT / 1000f)
			{
				isRecving = false;
				fRecvTime = 0;
				ZENDENIA.zendeniaShow(true, "TIMEOUT bSendDTUAddress:" + bSendDTUAddress);
			}
		}
	}

	private void OnApplicationQuit()
	{
		// Releases the port on exit.
		close();
	}

	/// <summary>
	/// Called lazily from send; resets all receive state before opening.
	/// </summary>
	protected void InitSerialPort()
	{
		string[] ports = SerialPort.GetPortNames();
		// Defaults to COM3; on Mac the first port starting with /dev/tty.usbserial is used,
		// otherwise COM3 stays.
		var serialPort = "COM3";
		if (ZENDENIA.isMac())
		{
			for (int i = 0; i < ports.Length; i++)
			{
				if (ports[i].StartsWith("/dev/tty.usbserial"))
				{
					serialPort = ports[i];
					break;
				}
			}
		}
		// 115200 baud, 8 data bits, no parity, one stop bit.
		sp = new SerialPort(serialPort, 115200, Parity.None, 8, StopBits.One);
		sp.ReadTimeout = TIMEOUT;
		ZENDENIA.memset(recvBuf, 0, recvBuf.Length);
		recvLen = 0;
		isRecving = false;
		fRecvTime = 0;
		sp.Open();
		// Drops bytes that were pending before the port was opened.
		sp.DiscardInBuffer();
	}

	/// <summary>
	/// Returns true once a frame was taken off the buffer, whether queued or dropped by the address
	/// check. On a CRC error or exception it closes the port and returns false, so Update waits out
	/// the timeout.
	/// </summary>
	bool Recv()
	{
		bool bCanDequeue = false;
		try
		{
			while (sp.BytesToRead > 0 || recvLen > 0)
			{
				// Waits until something is pending and, with what is buffered, more than 3 bytes are
				// there, so the tail of a frame that is already partly buffered is read too.
				if (sp.BytesToRead == 0 || sp.BytesToRead + recvLen <= 3)
				{
					return bCanDequeue;
				}
				// Appends after any partial frame, limited to the space left in recvBuf.
				recvLen += sp.Read(recvBuf, recvLen, REC_LEN_MAX - recvLen);
				// Whatever the driver holds beyond this Read is discarded.
				sp.DiscardInBuffer();

				// A full buffer with no complete frame closes the port; the next send reopens it
				// and clears recvLen.
				if (recvLen >= REC_LEN_MAX)//数据错误
				{
					close();
					return bCanDequeue;
				}
				if (recvLen <= 3)
				{
					return bCanDequeue;
				}
				int lenData = 0;

				// Length comes from the Modbus function code. A 0x03 reply is address, function,
				// byte count, the data bytes and 2 CRC bytes, so a count of 4 gives 9. A 0x06
				// reply is an 8-byte echo, and anything else is taken as a 5-byte exception reply.
				if (recvBuf[1] == 0x03)//读
				{
					lenData = 3 + recvBuf[2] + 2;
				}
				else if (recvBuf[1] == 0x06)
				{
					lenData = 8;
				}
				else
				{
					lenData = 5;
				}

				if (recvLen < lenData)
				{
					return bCanDequeue;
				}
				ZENDENIA.zendeniaShow(false, "recvLen:" + recvLen + " lenData:" + lenData);
				//校验码前的数据
				byte[] arrBCalcData = new byte[lenData - 2];
				ZENDENIA.memcpy(arrBCalcData, recvBuf, arrBCalcData.Length, 0);
				//计算校验码
				byte[] arrBCrc = CRCCalc(arrBCalcData);
				// The CRC covers everything before the last two bytes; CRCCalc returns the low
				// byte first, the order compared here.
				if (arrBCrc[0] == recvBuf[lenData - 2] && arrBCrc[1] == recvBuf[lenData - 1])
				{
					byte[] typeBytes = new byte[2];
					byte bRecvId = recvBuf[0];
					var bDataType = recvBuf[1];
					// For example, a 0x03 reply from address 3 after a send to DTU 2 becomes key
					// bytes 09 03.
					typeBytes[0] = getIDWithAddress(bSendDTUAddress, bRecvId);
					typeBytes[1] = bDataType;
					var strCmd = ZENDENIA.getHexStringWithArrByte(typeBytes);
					var p = new TCP_Package();
					p.strType = strCmd;
					// For 0x03 the payload starts with the byte count, as the listeners in
					// initZhiNengKaiGuan require.
					p.data = new byte[lenData - 4];
					ZENDENIA.memcpy(p.data, recvBuf, lenData - 4, 0, 2);

					// Moves the rest of the buffer to index 0 so the next frame, if present, is
					// parsed on the next loop pass.
					ZENDENIA.memmove(recvBuf, recvBuf, lenData, 0, lenData);
					recvLen -= lenData;
					if (bDataType == 0x03)
					{
						// The bus address in wAddress (data[17], its low byte after the byte count and
						// the 16-byte serial number) is swapped for the logical ID here so listeners
						// only ever see IDs; a frame that fails this check is consumed and dropped.
						if (p.data[17] == bRecvId)
						{
							p.data[17] = typeBytes[0];
						}
						else
						{
							ZENDENIA.zendeniaShow(true, "地址校验失败");
							bCanDequeue = true;
							continue;
						}
					}
					poolsRecv.Enqueue(p);
					bCanDequeue = true;
				}
				else
				{
					ZENDENIA.zendeniaShow(true, "校验失败");
					// After close, sp is null, so Update stops calling Recv until send reopens the
					// port through InitSerialPort.
					close();
					return false;
				}
			}
		}
		catch (System.Exception ex)
		{
			ZENDENIA.zendeniaShow(true, ex);
			close();
			return false;
		}
		return bCanDequeue;
	}

	/// <summary>
	/// Nulling sp makes Update stop polling and makes send reopen the port.
	/// </summary>
	public void close()
	{
		if (sp != null)
		{
			sp.Close();
			sp = null;
		}
	}

	/// <summary>
	/// Builds a frame of 0, DTU number, XIN_DAO, bus address, function, data, then CRC low and high
	/// bytes. The CRC is computed after byte 0 of the caller's array is overwritten with the bus
	/// address, so a 6-byte request becomes an 11-byte frame. Returns true once the write call
	/// returns.
	/// </summary>
	public bool send(byte[] arrBData)
	{
		try
		{
			if (arrBData.Length == 0)
			{
				ZENDENIA.zendeniaShow(true, null);
				return false;
			}

			byte bAddress = getAddressWithID(arrBData[0], out bSendDTUAddress);
			arrBData[0] = bAddress;
			var arrBCRC = CRCCalc(arrBData);
			var len = arrBData.Length + arrBCRC.Length + 3;
			byte[] arrBDa = new byte[len];
			ZENDENIA.memcpy(arrBDa, arrBData, arrBData.Length, 3);
			ZENDENIA.memcpy(arrBDa, arrBCRC, arrBCRC.Length, arrBData.Length + 3);
			arrBDa[0] = 0;
			arrBDa[1] = bSendDTUAddress;
			arrBDa[2] = XIN_DAO;
			// Opens the port on first use and again after any close.
			if (sp == null || !sp.IsOpen)
			{
				InitSerialPort();
			}
			ZENDENIA.zendeniaShow(false, "485 send:" + ZENDENIA.getHexStringWithArrByte(arrBDa));

			sp.Write(arrBDa, 0, arrBDa.Length);
			return true;
		}
		catch (Exception ex)
		{
			ZENDENIA.zendeniaShow(true, ex);
		}
		return false;
	}

	/// <summary>
	/// Modbus RTU CRC-16: start at 0xFFFF, XOR each byte in, then shift right 8 times, XORing
	/// 0xA001 whenever the bit shifted out was 1. The result is low byte first; an empty input
	/// gives FF FF.
	/// </summary>
	public static byte[] CRCCalc(byte[] crcbuf)
	{
		int crc = 0xFFFF;
		var len = crcbuf.Length;
		for (var n = 0; n < len; n++)
		{
			crc = crc ^ crcbuf[n];

			for (var i = 0; i < 8; i++)
			{
				const int TSB = 1;
				var TemPr = crc & TSB;      //判断待移出的最低位是否为1，
											//以下用于与多项式码进行异或
				crc = crc >> 1;             //右移一位
															//0xA001就是多项式码
															//当移出的位为1时才与0xA001异或
															//正是由于0xA001的存在，
															//才使CRC的计算过程与二进制除法相区别
				crc = crc & 0x7FFF;         //前面已经做过移位
															//这里是保证移位之后的最高位是0
				if (TemPr == 1)
				{
					crc = crc ^ 0xA001;     //与0xA001进行异或运算
				}
				crc = crc & 0xffff;     //保证crc是一个16位的数值，这个永远成立
			}//8次移位循环

		}   //结束for
		byte[] arrBResult = { 0x00, (byte)((crc >> 8) & 0xFF) };
		arrBResult[0] = (byte)(crc & 0xFF);
		return arrBResult;
	}

	//读取dic结构体
	public void send(string strAddress, string strRW, string strData)
	{
		try
		{
			// Read requests are not put on the bus; a reply is built from the stored history and
			// dispatched at once, bypassing poolsRecv.
			if (strRW.Equals(RW_READ))
			{
				// The decimal string of the parsed address byte is the history key, the same form
				// updateData stores.
				var bAddress = ZENDENIA.getArrByteWithHexStr(strAddress)[0];

				var listHistoryData = LocalSaveKaiGuanData.Instance.saveData.dicStrAddress_listHistoryData[bAddress.ToString()];
				// Example: at 12:00 minutes since midnight are 720, and 720 × 0.003472222222222 ≈
				// 2.5. With a random value of 80 (Random.Range excludes 100, so 40 to 99), 2.5 ×
				// 80 / 100 × 10 = 20 is added to the last stored total; the uint cast then
				// truncates.
				var dwDianLiangNow = listHistoryData[listHistoryData.Count - 1].dwDianLiang + (DateTime.Now.Hour * 60 + DateTime.Now.Minute) * 0.003472222222222 * UnityEngine.Random.Range(40, 100) / 100 * 10;

				// A missing ID throws here and is logged by the catch below.
				var info = dicAddress_KaiGuanInfo[bAddress];
				info.dwZongDianLiang = (uint)dwDianLiangNow;

				var strCmd = strAddress + strRW;
				var data = info.getBytes();

				// The byte-count prefix lets the listener validate this reply exactly as it would
				// a bus reply.
				var finalData = new byte[data.Length + 1];
				finalData[0] = (byte)data.Length;
				ZENDENIA.memcpy(finalData, data, data.Length, 1);

				DispatchEvent(strCmd, finalData);
				return;
			}

			// Other requests: the concatenated hex is parsed into a raw request whose first byte
			// is the logical ID, then queued for Update.
			var arrBData = ZENDENIA.getArrByteWithHexStr(string.Format("{0}{1}{2}", strAddress, strRW, strData));
			poolsSend.Enqueue(arrBData);
		}
		catch (Exception ex)
		{
			ZENDENIA.zendeniaShow(true, ex.ToString());
		}
	}

	/// <summary>
	/// Removing before adding keeps one copy of the same delegate; separate lambda instances are
	/// not equal, so both stay.
	/// </summary>
	public void AddEventListener(string type, Action<byte[]> handler)
	{
		if (handler == null)
		{
			return;
		}
		if (listeners.ContainsKey(type))
		{
			listeners[type] -= handler;
			listeners[type] += handler;
		}
		else
		{
			listeners.Add(type, handler);
		}
	}

	/// <summary>
	/// Removing the last handler leaves the key with a null value, which DispatchEvent treats as no
	/// listener.
	/// </summary>
	public void RemoveEventListener(string type, Action<byte[]> handler)
	{
		if (handler == null)
		{
			return;
		}
		if (listeners.ContainsKey(type))
		{
			listeners[type] -= handler;
		}
	}

	/// <summary>
	/// Returns true only when a non-null handler ran without throwing. A throwing handler stops the
	/// rest of the multicast chain, and false is returned.
	/// </summary>
	public bool DispatchEvent(string type, byte[] msg)
	{
		try
		{
			if (listeners.ContainsKey(type))
			{
				Action<byte[]> action = listeners[type];
				if (action != null)
				{
					action(msg);
					return true;
				}
			}
		}
		catch (Exception ex)
		{
			ZENDENIA.zendeniaShow(true, string.Format(szErrorMessage, type, ex.Message, ex.StackTrace));
			return false;
		}
		return false;
	}

	/// <summary>
	/// Array index i becomes logical ID i + 1. Each ID gets a read listener, a default entry and a
	/// repeating read request. A non-null act replaces the material changes in updateKaiGuanInfo.
	/// </summary>
	public void initZhiNengKaiGuan(GameObject[] arrObjKaiGuan, System.Action<CMD_KAI_GUAN_INFO> act)
	{
		_actionUpdateInfo = act;
		for (int i = 0; i < arrObjKaiGuan.Length; i++)
		{
			// Declared inside the loop so each lambda captures its own ID and object.
			var bAddress = (byte)(i + 1);
			var strAddress = ZENDENIA.getHexStringWithArrByte(new byte[] { bAddress });
			var obj = arrObjKaiGuan[i];
			Instance.AddEventListener(strAddress + RW_READ, (byte[] arrBData) =>
			{
                var info = new CMD_KAI_GUAN_INFO();
                // The payload must be a byte count followed by exactly getSize bytes, and that
                // count must agree with the length.
                if (arrBData.Length - 1 != info.getSize())
                {
                    ZENDENIA.zendeniaShow(true, null);
                    return;
                }

                if (arrBData[0] != arrBData.Length - 1)
                {
                    ZENDENIA.zendeniaShow(true, null);
                    return;
                }
                var arrBData2 = new byte[arrBData.Length - 1];
                ZENDENIA.memcpy(arrBData2, arrBData, arrBData2.Length, 0, 1);

                info.init(arrBData2);
                info.obj_____IGNORE = obj;

                // Only reached as 0 when the array has more than 255 entries and the byte cast
                // wraps.
                if (bAddress == 0)
                {
                    ZENDENIA.zendeniaShow(true, null);
                    return;
                }
                // Recv already replaced wAddress with the logical ID, so it is compared with the
                // ID, not the bus address.
                if (info.wAddress != bAddress)
                {
                    ZENDENIA.zendeniaShow(true, null);
                    return;
                }
                updateKaiGuanInfo(info);
            });

			dicAddress_KaiGuanInfo[bAddress] = new CMD_KAI_GUAN_INFO { wAddress = bAddress, dwZongDianLiang = 0, obj_____IGNORE = obj };

			// The repeated callback issues read requests, which send answers locally.
			ZENDENIA.DelayLoop(uint.MaxValue, 180, (uint index) =>
			{
				Instance.send(strAddress, RW_READ, READ_KG_STATE);
			});
		}
	}

	/// <summary>
	/// Stores the info, adds a history entry only if today has none, then either notifies the
	/// callback or sets materials. The error material is applied after the state material.
	/// </summary>
	public void updateKaiGuanInfo(CMD_KAI_GUAN_INFO info)
	{
		dicAddress_KaiGuanInfo[(byte)info.wAddress] = info;

		LocalSaveKaiGuanData.Instance.updateData((byte)info.wAddress, info.dwZongDianLiang);

		ZENDENIA.zendeniaShow(false, "address:" + info.wAddress + " dianliang:" + info.dwZongDianLiang);

		if (_actionUpdateInfo != null)
		{
			_actionUpdateInfo(info);
		}
		else
		{
			//更改材质
			if (info.wState == 0)
			{
				ZENDENIA.changeMaterial(info.obj_____IGNORE, "matKai");
			}
			else
			{
				ZENDENIA.changeMaterial(info.obj_____IGNORE, "matGuan");
			}
			//故障
			if (info.wErrCode != 0)
			{
				ZENDENIA.changeMaterial(info.obj_____IGNORE, "matErr");
			}
		}

	}

	/// <summary>
	/// 根据485地址获取 文字
	/// </summary>
	/// <param name="bAddress"></param>
	/// <returns></returns>
	public string getStrNameByBAddress(byte bAddress)
	{
		// IDs 1–6, 7–10 and 11–14 form the same groups that getAddressWithID assigns to DTU 1, 2
		// and 3; any other value gives an empty string.
		switch (bAddress)
		{
			case 1:
				return "综合楼1F";
			case 2:
				return "综合楼2F";
			case 3:
				return "综合楼3F";
			case 4:
				return "综合楼4F";
			case 5:
				return "综合楼5F";
			case 6:
				return "综合楼6F";
			case 7:
				return "教学楼1F";
			case 8:
				return "教学楼2F";
			case 9:
				return "教学楼3F";
			case 10:
				return "教学楼4F";
			case 11:
				return "食堂1F";
			case 12:
				return "食堂2F";
			case 13:
				return "食堂3F";
			case 14:
				return "食堂4F";

		}
		return "";
	}
}

/// <summary>
/// 开关信息
/// </summary>
public class CMD_KAI_GUAN_INFO : ZENDENIA_CLASS_BASE
{
	public byte[] arrBChuanHao_____16 = new byte[16];  //C	16	16	
	public ushort wAddress;                    //地址	Unsigned16	2	
	public ushort wType;                       //型号	Unsigned16	2	
	public ushort wVersionYingJIan;            //硬件版本	Unsigned16	2	
	public ushort wVersionRuanJian;            //软件版本	Unsigned16	2	
	public ushort wState;              //开关状态	Unsigned16	2	
	public ushort wState12V;           //12v状态	Unsigned16	2	
	public ushort wMode;       //开关模式	Unsigned16	2	
	public ushort wErrCode;        //故障代码	Unsigned16	2	
	public ushort wLouDianCeShi;//漏电测试	Unsigned16	2	测试漏电是否正常
	public ushort wDianLiu;                //电流A		Unsigned16	2	面板显示单位A	//当前实时电流
	public ushort wDianYa;            //电压V		Unsigned16	2	实时电压	实际电压值
	public ushort wLouDianDianLiu;        //漏电电流	Unsigned16	2	漏电电流值
	public ushort wYouGongGongLv;   //有功功率	Unsigned16	2	功率值
	public ushort wWuGongGongLv ;        //无功功率	Unsigned16	2	无功功率值
	public uint dwZongDianLiang;         //总电量		Unsigned32	4	面板显示单位KWh	//从第一次上电开始的总用电量
	public ushort wGongLvYinShu      ;  //功率因数	Unsigned16	2	功率因素
	public ushort wPingLv            ;  //频率Hz	Unsigned16	2	市电频率
	public ushort wWenDu             ;  //温度	Unsigned16	2	实时检测温度
	public ushort wDianJiZhuanDongCiShu;//电机转动次数	Unsigned16	2	记录电机转动次数，每超1万次事件记录-存储
	public ushort wDuanLuBaoHuCiShu  ;//断路保护次数	Unsigned16	2	记录漏电转为故障次数，每超1万次时间记录-存储

	/// <summary>
	/// Set from the scene array by initZhiNengKaiGuan; it is the object whose material
	/// updateKaiGuanInfo changes.
	/// </summary>
	public GameObject obj_____IGNORE = null;
}

/// <summary>
/// 历史记录
/// </summary>
public class KAI_GUAN_HISTORY_DATA
{
	/// <summary>
	/// At most one entry per calendar day, holding the cumulative total at that day's first
	/// reading.
	/// </summary>
	public DateTime time;  //记录时间
	public uint dwDianLiang;            //总电量		Unsigned32	4	实时电量
}

/// <summary>
/// 开关存储结构
/// </summary>
public class SAVE_DATA_KAI_GUAN
{
	/// <summary>
	/// 按地址保存的历史记录
	/// </summary>
	public Dictionary<string, List<KAI_GUAN_HISTORY_DATA>> dicStrAddress_listHistoryData = new Dictionary<string, List<KAI_GUAN_HISTORY_DATA>>();
}


/// <summary>
/// Per-ID daily readings, loaded lazily from a JSON file under persistentDataPath and rewritten on
/// every change.
/// </summary>
public class LocalSaveKaiGuanData
{
	private static LocalSaveKaiGuanData _instance;
	public static LocalSaveKaiGuanData Instance
	{
		get
		{
			// A parse or IO error is only logged, leaving empty data that is then seeded; a
			// missing file is created empty.
			if (_instance == null)
			{
				_instance = new LocalSaveKaiGuanData();
				var path = _instance.strSavePath;
				try
				{
					if (File.Exists(path))
					{
						var str = File.ReadAllText(path);
						if (!string.IsNullOrEmpty(str))
						{
							_instance.saveData = LitJson.JsonMapper.ToObject<SAVE_DATA_KAI_GUAN>(str);
						}
					}
					else
					{
						File.Create(path).Dispose();
					}
				}
				catch (Exception ex)
				{
					ZENDENIA.zendeniaShow(true, ex);
				}
				ZENDENIA.zendeniaShow(false, path);


				// Empty history gets synthetic data: for IDs 1–14, 365 cumulative daily entries
				// from 365 days ago to yesterday, each adding 20 to 49 (Range excludes 50). It
				// reaches disk only at the next save.
				if (_instance.saveData.dicStrAddress_listHistoryData.Count == 0)
				{
					var timeNow = System.DateTime.Now;
					for (byte i = 1; i <= 14; i++)
					{
						uint dwDianLiang = 0;
						var list = new List<KAI_GUAN_HISTORY_DATA>();
						for (int j = 1; j <= 365; j++)
						{
							dwDianLiang += (uint)UnityEngine.Random.Range(20, 50);
							list.Add(new KAI_GUAN_HISTORY_DATA { time = timeNow.AddDays(-365 - 1 + j), dwDianLiang = dwDianLiang });
						}
						_instance.saveData.dicStrAddress_listHistoryData[i.ToString()] = list;
					}
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Rewrites the whole file on each call.
	/// </summary>
	public void save()
	{
		try
		{
			var data = LitJson.JsonMapper.ToJson(saveData);
			File.WriteAllText(strSavePath, data);
		}
		catch (Exception ex)
		{
			ZENDENIA.zendeniaShow(true, ex);
		}
	}

	public SAVE_DATA_KAI_GUAN saveData = new SAVE_DATA_KAI_GUAN();

	private string strSavePath = Application.persistentDataPath + "/SAVE_DATA_KAI_GUAN";

	/// <summary>
	/// Appends and saves only the first reading of each calendar day; later readings on the same
	/// day are ignored. ID 0 is logged and rejected.
	/// </summary>
	public void updateData(byte bAddress, uint dwDianLiangNow)
	{
		var timeNow = DateTime.Now;

		if (bAddress == 0)
		{
			ZENDENIA.zendeniaShow(true, null);
			return;
		}

		if (saveData.dicStrAddress_listHistoryData.ContainsKey(bAddress.ToString()))
		{
			var list = saveData.dicStrAddress_listHistoryData[bAddress.ToString()];
			if (list == null)
			{
				list = new List<KAI_GUAN_HISTORY_DATA>();
			}
			if (list.Count == 0)
			{
				list.Add(new KAI_GUAN_HISTORY_DATA { time = timeNow, dwDianLiang = dwDianLiangNow });
				saveData.dicStrAddress_listHistoryData[bAddress.ToString()] = list;
				save();
			}
			else
			{
				var j = list.Find((KAI_GUAN_HISTORY_DATA m) =>
				{
					return m.time.Year == timeNow.Year && m.time.Month == timeNow.Month && m.time.Day == timeNow.Day;
				});
				if (j == null)
				{
					list.Add(new KAI_GUAN_HISTORY_DATA { time = timeNow, dwDianLiang = dwDianLiangNow });
					saveData.dicStrAddress_listHistoryData[bAddress.ToString()] = list;
					save();
				}
			}
		}
		else
		{
			var list = new List<KAI_GUAN_HISTORY_DATA>();
			list.Add(new KAI_GUAN_HISTORY_DATA { time = timeNow, dwDianLiang = dwDianLiangNow });
			saveData.dicStrAddress_listHistoryData[bAddress.ToString()] = list;
			save();
		}
	}

	/// <summary>
	/// 根据时间段获取记录差
	/// </summary>
	/// <param name="bAddress"></param>
	/// <param name="time"></param>
	/// <returns></returns>
	public uint getHistoryDianLiangByDay(byte bAddress, DateTime time)
	{
		// Usage is next day's first reading minus the given day's. For example, 4100 then 4135
		// gives 35; if either is missing or not greater, the result is 0.
		uint dwResult = 0;

		if (saveData.dicStrAddress_listHistoryData.ContainsKey(bAddress.ToString()))
		{
			var list = saveData.dicStrAddress_listHistoryData[bAddress.ToString()];
			KAI_GUAN_HISTORY_DATA now = list.Find((KAI_GUAN_HISTORY_DATA m) =>
			{
				return m.time.Year == time.Year && m.time.Month == time.Month && m.time.Day == time.Day;
			});

			var nextTime = time.AddDays(1);
			KAI_GUAN_HISTORY_DATA next = list.Find((KAI_GUAN_HISTORY_DATA m) =>
			{
				return m.time.Year == nextTime.Year && m.time.Month == nextTime.Month && m.time.Day == nextTime.Day;
			});

			if (now != null && next != null && next.dwDianLiang > now.dwDianLiang)
			{
				dwResult = next.dwDianLiang - now.dwDianLiang;
			}
		}

		return dwResult;
	}

	/// <summary>
	/// 根据时间段获取记录差
	/// </summary>
	/// <param name="bAddress"></param>
	/// <param name="time"></param>
	/// <returns></returns>
	public uint getHistoryDianLiangByMonth(byte bAddress, DateTime time)
	{
		// Find returns the earliest-listed entry of each month, so the result is the next month's
		// first entry minus this month's, or 0 as for days.
		uint dwResult = 0;

		if (saveData.dicStrAddress_listHistoryData.ContainsKey(bAddress.ToString()))
		{
			var list = saveData.dicStrAddress_listHistoryData[bAddress.ToString()];
			KAI_GUAN_HISTORY_DATA now = list.Find((KAI_GUAN_HISTORY_DATA m) =>
			{
				return m.time.Year == time.Year && m.time.Month == time.Month;
			});

			var nextTime = time.AddMonths(1);
			KAI_GUAN_HISTORY_DATA next = list.Find((KAI_GUAN_HISTORY_DATA m) =>
			{
				return m.time.Year == nextTime.Year && m.time.Month == nextTime.Month;
			});

			if (now != null && next != null && next.dwDianLiang > now.dwDianLiang)
			{
				dwResult = next.dwDianLiang - now.dwDianLiang;
			}
		}

		return dwResult;
	}

	/// <summary>
	/// 今天的用电量
	/// </summary>
	/// <param name="bAddress"></param>
	/// <returns></returns>
	public uint getDianLiangTotay(byte bAddress, uint dwDianLiangNow)
	{
		// Example: a current total of 5000 against today's stored 4970 gives 30. With no entry for
		// today, or a current total below it, the current total is returned unchanged.
		var dwResult = dwDianLiangNow;

		var timeNow = DateTime.Now;
        if (saveData.dicStrAddress_listHistoryData.ContainsKey(bAddress.ToString()))
        {
            var list = saveData.dicStrAddress_listHistoryData[bAddress.ToString()];

			var now = list.Find((KAI_GUAN_HISTORY_DATA m) =>
			{
				return m.time.Year == timeNow.Year && m.time.Month == timeNow.Month && m.time.Day == timeNow.Day;
			});
			if (now != null)
			{
				if (dwResult >= now.dwDianLiang)
				{
					dwResult -= now.dwDianLiang;
				}
			}
		}
		return dwResult;
	}

	/// <summary>
	/// 计算单个开关的平均用电量/天 bAddress == 0 是计算 全部的平均用电量
	/// </summary>
	/// <param name="bAddress"></param>
	/// <returns></returns>
	public uint getAverageDay(byte bAddress = 0)
    {
		// With 0, per-ID averages are summed over keys that parse to non-zero. Otherwise (last −
		// first) / Count is computed in long, e.g. 100, 130, 160 gives 60 / 3 = 20. Fewer than two
		// entries or a non-positive result gives 0.
		uint dwResult = 0;

		if (bAddress == 0)
		{
			foreach (var itemKV in saveData.dicStrAddress_listHistoryData)
			{
				var bAddressKey = ZENDENIA.parseByte(itemKV.Key);
				if (bAddressKey != 0)
				{
					dwResult += getAverageDay(bAddressKey);
				}
			}
		}
		else
		{
			List<KAI_GUAN_HISTORY_DATA> list = null;
			saveData.dicStrAddress_listHistoryData.TryGetValue(bAddress.ToString(), out list);
			if (list != null && list.Count >= 2)
			{
				var average = ((long)list[list.Count - 1].dwDianLiang - list[0].dwDianLiang) / list.Count;

				if (average > 0)
				{
					dwResult = (uint)average;
				}
			}
		}

		return dwResult;
	}

	/// <summary>
	/// 计算单个开关的平均用电量/月 bAddress == 0 是计算 全部的平均用电量
	/// </summary>
	/// <returns></returns>
	public uint getAverageMonth(byte bAddress = 0)
	{
		// The monthly figure is the per-ID daily average × 30, e.g. 20 becomes 600, summed over
		// IDs for 0.
		uint dwResult = 0;

		if (bAddress == 0)
		{
			foreach (var itemKV in saveData.dicStrAddress_listHistoryData)
			{
				var bAddressKey = ZENDENIA.parseByte(itemKV.Key);
				if (bAddressKey != 0)
				{
					dwResult += getAverageMonth(bAddressKey);
				}
			}
		}
		else
		{
			dwResult = getAverageDay(bAddress) * 30;
		}

		return dwResult;
	}
}
