using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

public class ZENDENIA_CLASS_BASE {
    public void init(byte[] data, bool isGaoWeiZaiQian = false)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        memoryStream.Position = 0;
        foreach (FieldInfo fieldInfo in base.GetType().GetFields())
        {
            if (!fieldInfo.Name.Contains("_____IGNORE"))
            {
                long num = (long)data.Length - memoryStream.Position;
                if (fieldInfo.FieldType == typeof(byte))
                {
                    if (num < 1L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadByte(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(bool))
                {
                    if (num < 1L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadBoolean(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(ushort))
                {
                    if (num < 2L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadUInt16(binaryReader, isGaoWeiZaiQian));
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    if (num < 4L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadInt32(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    if (num < 4L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadUInt32(binaryReader, isGaoWeiZaiQian));
                }
                else if (fieldInfo.FieldType == typeof(long))
                {
                    if (num < 8L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadInt64(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(float))
                {
                    if (num < 4L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadFloat(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(string))
                {
                    string name = fieldInfo.Name;
                    string[] array = name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (array.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    int num2 = ZENDENIA.parseInt(array[1]);
                    bool isGbk = name.StartsWith("GBK");
                    if (num <= (long)num2)
                    {
                        string stringWithByte = ZENDENIA.getStringWithByte(ZENDENIA.readerReadBytes(binaryReader, (int)num), isGbk);
                        fieldInfo.SetValue(this, stringWithByte);
                        break;
                    }
                    string stringWithByte2 = ZENDENIA.getStringWithByte(ZENDENIA.readerReadBytes(binaryReader, num2), isGbk);
                    fieldInfo.SetValue(this, stringWithByte2);
                }
                else if (fieldInfo.FieldType.BaseType == typeof(Array))
                {
                    int num3 = 0;
                    Type typeOne = null;
                    Array arr = this.getArr(fieldInfo.FieldType, fieldInfo.Name, ref num3, ref typeOne);
                    if (arr == null || arr.Length <= 0)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    if ((long)num3 > num)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE))
                    {
                        if (arr.Rank == 1)
                        {
                            for (int i = 0; i < arr.Length; i++)
                            {
                                ZENDENIA_CLASS_BASE zendenia_CLASS_BASE = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                                zendenia_CLASS_BASE.init(ZENDENIA.readerReadBytes(binaryReader, zendenia_CLASS_BASE.getSize()), isGaoWeiZaiQian);
                                arr.SetValue(zendenia_CLASS_BASE, i);
                            }
                        }
                        else if (arr.Rank == 2)
                        {
                            for (int j = 0; j < arr.GetLength(0); j++)
                            {
                                for (int k = 0; k < arr.GetLength(1); k++)
                                {
                                    ZENDENIA_CLASS_BASE zendenia_CLASS_BASE2 = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                                    zendenia_CLASS_BASE2.init(ZENDENIA.readerReadBytes(binaryReader, zendenia_CLASS_BASE2.getSize()), isGaoWeiZaiQian);
                                    arr.SetValue(zendenia_CLASS_BASE2, j, k);
                                }
                            }
                        }
                        else
                        {
                            ZENDENIA.zendeniaShow(true, null);
                        }
                    }
                    else
                    {
                        byte[] array2 = ZENDENIA.readerReadBytes(binaryReader, num3);
                        GCHandle handleArr = GCHandle.Alloc(arr, GCHandleType.Pinned);
                        GCHandle handleBytes = GCHandle.Alloc(array2, GCHandleType.Pinned);
                        IntPtr destination = Marshal.UnsafeAddrOfPinnedArrayElement(arr, 0);
                        IntPtr source = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(array2, 0);
                        ZENDENIA.memcpy(destination, source, num3);
                        handleBytes.Free();
                        handleArr.Free();
                    }
                    fieldInfo.SetValue(this, arr);
                }
                else if (fieldInfo.FieldType == typeof(sbyte))
                {
                    if (num < 1L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadSByte(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(double))
                {
                    if (num < 8L)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadDouble(binaryReader));
                }
                else
                {
                    if (!(fieldInfo.FieldType.BaseType == typeof(ZENDENIA_CLASS_BASE)))
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    ZENDENIA_CLASS_BASE zendenia_CLASS_BASE3 = Activator.CreateInstance(fieldInfo.FieldType) as ZENDENIA_CLASS_BASE;
                    int size = zendenia_CLASS_BASE3.getSize();
                    if (size > 0)
                    {
                        byte[] data2 = ZENDENIA.readerReadBytes(binaryReader, size);
                        zendenia_CLASS_BASE3.init(data2, isGaoWeiZaiQian);
                    }
                    fieldInfo.SetValue(this, zendenia_CLASS_BASE3);
                }
            }
        }
        binaryReader.Close();
        memoryStream.Close();
    }

    private Type getTypeOneFromArr(Type typeArr)
    {
        Type result = null;
        string[] array = typeArr.FullName.Split(new char[]
        {
            '['
        });
        if (array.Length == 2)
        {
            result = Type.GetType(array[0]);
        }
        return result;
    }

    private Array getArr(Type typeArr, string strName, ref int length, ref Type typeOne)
    {
        Array result = null;
        if (strName == null)
        {
            return result;
        }
        string[] array = strName.Split(new string[] { "_____" }, StringSplitOptions.None);
        if (array.Length != 2)
        {
            return result;
        }
        string[] array2 = array[1].Split(new char[]
        {
            '_'
        });
        if (array2.Length == 1)
        {
            length = ZENDENIA.parseInt(array2[0]);
            if (typeArr == typeof(byte[]))
            {
                result = new byte[length];
                typeOne = typeof(byte);
            }
            else if (typeArr == typeof(bool[]))
            {
                result = new bool[length];
                typeOne = typeof(bool);
            }
            else if (typeArr == typeof(ushort[]))
            {
                result = new ushort[length];
                length = length * 2;
                typeOne = typeof(ushort);
            }
            else if (typeArr == typeof(uint[]))
            {
                result = new uint[length];
                length *= 4;
                typeOne = typeof(uint);
            }
            else if (typeArr == typeof(int[]))
            {
                result = new int[length];
                length *= 4;
                typeOne = typeof(int);
            }
            else if (typeArr == typeof(long[]))
            {
                result = new long[length];
                length *= 8;
                typeOne = typeof(long);
            }
            else if (typeArr == typeof(float[]))
            {
                result = new float[length];
                length *= 4;
                typeOne = typeof(float);
            }
            else
            {
                typeOne = this.getTypeOneFromArr(typeArr);
                if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE))
                {
                    result = Array.CreateInstance(typeOne, new int[]
                    {
                        length
                    });
                    ZENDENIA_CLASS_BASE zendenia_CLASS_BASE = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                    length = zendenia_CLASS_BASE.getSize() * length;
                }
            }
        }
        else if (array2.Length == 2)
        {
            int num = ZENDENIA.parseInt(array2[0]);
            int num2 = ZENDENIA.parseInt(array2[1]);
            if (typeArr == typeof(byte[,]))
            {
                result = new byte[num, num2];
                length = num * num2;
                typeOne = typeof(byte);
            }
            else if (typeArr == typeof(bool[,]))
            {
                result = new bool[num, num2];
                length = num * num2;
                typeOne = typeof(bool);
            }
            else if (typeArr == typeof(ushort[,]))
            {
                result = new ushort[num, num2];
                length = num * num2 * 2;
                typeOne = typeof(ushort);
            }
            else if (typeArr == typeof(uint[,]))
            {
                result = new uint[num, num2];
                length = num * num2 * 4;
                typeOne = typeof(uint);
            }
            else if (typeArr == typeof(int[,]))
            {
                result = new int[num, num2];
                length = num * num2 * 4;
                typeOne = typeof(int);
            }
            else if (typeArr == typeof(long[,]))
            {
                result = new long[num, num2];
                length = num * num2 * 8;
                typeOne = typeof(long);
            }
            else if (typeArr == typeof(float[,]))
            {
                result = new float[num, num2];
                length = num * num2 * 4;
                typeOne = typeof(float);
            }
            else
            {
                typeOne = this.getTypeOneFromArr(typeArr);
                if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE))
                {
                    result = Array.CreateInstance(typeOne, new int[]
                    {
                        num,
                        num2
                    });
                    ZENDENIA_CLASS_BASE zendenia_CLASS_BASE2 = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                    length = zendenia_CLASS_BASE2.getSize() * num * num2;
                }
            }
        }
        else if (array2.Length == 3)
        {
            int num3 = ZENDENIA.parseInt(array2[0]);
            int num4 = ZENDENIA.parseInt(array2[1]);
            int num5 = ZENDENIA.parseInt(array2[2]);
            if (typeArr == typeof(byte[,,]))
            {
                result = new byte[num3, num4, num5];
                length = num3 * num4 * num5;
                typeOne = typeof(byte);
            }
            else if (typeArr == typeof(bool[,,]))
            {
                result = new bool[num3, num4, num5];
                length = num3 * num4 * num5;
                typeOne = typeof(bool);
            }
            else if (typeArr == typeof(ushort[,,]))
            {
                result = new ushort[num3, num4, num5];
                length = num3 * num4 * num5 * 2;
                typeOne = typeof(ushort);
            }
            else if (typeArr == typeof(uint[,,]))
            {
                result = new uint[num3, num4, num5];
                length = num3 * num4 * num5 * 4;
                typeOne = typeof(uint);
            }
            else if (typeArr == typeof(int[,,]))
            {
                result = new int[num3, num4, num5];
                length = num3 * num4 * num5 * 4;
                typeOne = typeof(int);
            }
            else if (typeArr == typeof(long[,,]))
            {
                result = new long[num3, num4, num5];
                length = num3 * num4 * num5 * 8;
                typeOne = typeof(long);
            }
            else if (typeArr == typeof(float[,,]))
            {
                result = new float[num3, num4, num5];
                length = num3 * num4 * num5 * 4;
                typeOne = typeof(float);
            }
            else
            {
                ZENDENIA.zendeniaShow(true, null);
            }
        }
        return result;
    }

    public byte[] getBytes(bool isGaoWeiZaiQian = false)
    {
        int size = this.getSize();
        if (size == 0)
        {
            return new byte[0];
        }
        byte[] array = new byte[size];
        MemoryStream memoryStream = new MemoryStream(array);
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
        memoryStream.Position = 0;
        foreach (FieldInfo fieldInfo in base.GetType().GetFields())
        {
            if (!fieldInfo.Name.Contains("_____IGNORE"))
            {
                if (fieldInfo.FieldType == typeof(byte))
                {
                    binaryWriter.Write((byte)fieldInfo.GetValue(this));
                }
                else if (fieldInfo.FieldType == typeof(bool))
                {
                    binaryWriter.Write((bool)fieldInfo.GetValue(this));
                }
                else if (fieldInfo.FieldType == typeof(ushort))
                {
                    ushort num = (ushort)fieldInfo.GetValue(this);
                    if (isGaoWeiZaiQian)
                    {
                        binaryWriter.Write((byte)(num >> 8));
                        binaryWriter.Write((byte)num);
                    }
                    else
                    {
                        binaryWriter.Write((ushort)fieldInfo.GetValue(this));
                    }
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    if (isGaoWeiZaiQian)
                    {
                        uint num2 = (uint)fieldInfo.GetValue(this);
                        binaryWriter.Write((byte)(num2 >> 24));
                        binaryWriter.Write((byte)(num2 >> 16));
                        binaryWriter.Write((byte)(num2 >> 8));
                        binaryWriter.Write((byte)num2);
                    }
                    else
                    {
                        binaryWriter.Write((uint)fieldInfo.GetValue(this));
                    }
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    binaryWriter.Write((int)fieldInfo.GetValue(this));
                }
                else if (fieldInfo.FieldType == typeof(long))
                {
                    binaryWriter.Write((long)fieldInfo.GetValue(this));
                }
                else if (fieldInfo.FieldType == typeof(float))
                {
                    binaryWriter.Write((float)fieldInfo.GetValue(this));
                }
                else if (fieldInfo.FieldType == typeof(string))
                {
                    string[] array2 = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (array2.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    int num3 = ZENDENIA.parseInt(array2[1]);
                    string text = (string)fieldInfo.GetValue(this);
                    if (text == null)
                    {
                        text = "";
                    }
                    byte[] byteWithStr = ZENDENIA.getByteWithStr(text, fieldInfo.Name.StartsWith("GBK"));
                    byte[] array3 = new byte[num3];
                    int num4 = (num3 - 1 > byteWithStr.Length) ? byteWithStr.Length : (num3 - 1);
                    ZENDENIA.memcpy(array3, byteWithStr, num4, 0, 0);
                    binaryWriter.Write(array3);
                }
                else if (fieldInfo.FieldType == typeof(uint[]))
                {
                    string[] array4 = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (array4.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    int num5 = ZENDENIA.parseInt(array4[1]);
                    uint[] array5 = (uint[])fieldInfo.GetValue(this);
                    byte[] array6 = new byte[4 * num5];
                    if (array5 != null)
                    {
                        for (int i = 0; i < array5.Length && i < num5; i++)
                        {
                            byte[] bytes = BitConverter.GetBytes(array5[i]);
                            ZENDENIA.memcpy(array6, bytes, 4, i * 4, 0);
                        }
                    }
                    binaryWriter.Write(array6);
                }
                else if (fieldInfo.FieldType == typeof(byte[]))
                {
                    string[] array7 = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (array7.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    object value = fieldInfo.GetValue(this);
                    byte[] array10 = new byte[ZENDENIA.parseInt(array7[1])];
                    if (value != null)
                    {
                        ZENDENIA.memcpy(array10, (byte[])value, Math.Min(array10.Length, ((byte[])value).Length));
                    }
                    binaryWriter.Write(array10);
                }
                else if (fieldInfo.FieldType.BaseType == typeof(Array))
                {
                    int num6 = 0;
                    Type typeOne = null;
                    Array arr = this.getArr(fieldInfo.FieldType, fieldInfo.Name, ref num6, ref typeOne);
                    Array array8 = fieldInfo.GetValue(this) as Array;
                    if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE) && num6 > 0)
                    {
                        if (arr.Rank == 1)
                        {
                            for (int j = 0; j < arr.Length; j++)
                            {
                                ZENDENIA_CLASS_BASE zendenia_CLASS_BASE = array8?.GetValue(j) as ZENDENIA_CLASS_BASE;
                                if (zendenia_CLASS_BASE != null)
                                {
                                    binaryWriter.Write(zendenia_CLASS_BASE.getBytes(isGaoWeiZaiQian));
                                }
                                else
                                {
                                    zendenia_CLASS_BASE = (Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE);
                                    if (zendenia_CLASS_BASE != null)
                                    {
                                        binaryWriter.Write(new byte[zendenia_CLASS_BASE.getSize()]);
                                    }
                                }
                            }
                        }
                        else if (arr.Rank == 2)
                        {
                            for (int k = 0; k < arr.GetLength(0); k++)
                            {
                                for (int l = 0; l < arr.GetLength(1); l++)
                                {
                                    ZENDENIA_CLASS_BASE zendenia_CLASS_BASE2 = array8?.GetValue(k, l) as ZENDENIA_CLASS_BASE;
                                    if (zendenia_CLASS_BASE2 != null)
                                    {
                                        binaryWriter.Write(zendenia_CLASS_BASE2.getBytes(isGaoWeiZaiQian));
                                    }
                                    else
                                    {
                                        zendenia_CLASS_BASE2 = (Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE);
                                        if (zendenia_CLASS_BASE2 != null)
                                        {
                                            binaryWriter.Write(new byte[zendenia_CLASS_BASE2.getSize()]);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            ZENDENIA.zendeniaShow(true, null);
                        }
                    }
                    else if (typeOne != null && num6 > 0)
                    {
                        if (array8 == null)
                        {
                            binaryWriter.Write(new byte[num6]);
                            continue;
                        }
                        byte[] array9 = new byte[num6];
                        GCHandle handleBytes = GCHandle.Alloc(array9, GCHandleType.Pinned);
                        GCHandle handleArr = GCHandle.Alloc(array8, GCHandleType.Pinned);
                        IntPtr destination = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(array9, 0);
                        IntPtr source = Marshal.UnsafeAddrOfPinnedArrayElement(array8, 0);
                        ZENDENIA.memcpy(destination, source, Math.Min(num6, Buffer.ByteLength(array8)));
                        handleArr.Free();
                        handleBytes.Free();
                        binaryWriter.Write(array9);
                    }
                    else
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                }
                else if (fieldInfo.FieldType == typeof(sbyte))
                {
                    binaryWriter.Write((sbyte)fieldInfo.GetValue(this));
                }
                else if (fieldInfo.FieldType == typeof(double))
                {
                    binaryWriter.Write((double)fieldInfo.GetValue(this));
                }
                else
                {
                    if (!(fieldInfo.FieldType.BaseType == typeof(ZENDENIA_CLASS_BASE)))
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    ZENDENIA_CLASS_BASE zendenia_CLASS_BASE3 = fieldInfo.GetValue(this) as ZENDENIA_CLASS_BASE;
                    if (zendenia_CLASS_BASE3 != null)
                    {
                        binaryWriter.Write(zendenia_CLASS_BASE3.getBytes(isGaoWeiZaiQian));
                    }
                    else
                    {
                        binaryWriter.Write(new byte[(Activator.CreateInstance(fieldInfo.FieldType) as ZENDENIA_CLASS_BASE).getSize()]);
                    }
                }
            }
        }
        binaryWriter.Close();
        memoryStream.Close();
        return array;
    }

    public int getSize()
    {
        int num = 0;
        foreach (FieldInfo fieldInfo in base.GetType().GetFields())
        {
            if (!fieldInfo.Name.Contains("_____IGNORE"))
            {
                if (fieldInfo.FieldType == typeof(byte))
                {
                    num++;
                }
                else if (fieldInfo.FieldType == typeof(bool))
                {
                    num++;
                }
                else if (fieldInfo.FieldType == typeof(ushort))
                {
                    num += 2;
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    num += 4;
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    num += 4;
                }
                else if (fieldInfo.FieldType == typeof(long))
                {
                    num += 8;
                }
                else if (fieldInfo.FieldType == typeof(float))
                {
                    num += 4;
                }
                else if (fieldInfo.FieldType == typeof(string))
                {
                    string[] array = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (array.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        return 0;
                    }
                    int num2 = ZENDENIA.parseInt(array[1]);
                    num += num2;
                }
                else if (fieldInfo.FieldType.BaseType == typeof(Array))
                {
                    int num3 = 0;
                    Type typeOne = null;
                    this.getArr(fieldInfo.FieldType, fieldInfo.Name, ref num3, ref typeOne);
                    num += num3;
                }
                else if (fieldInfo.FieldType == typeof(sbyte))
                {
                    num++;
                }
                else if (fieldInfo.FieldType == typeof(double))
                {
                    num += 8;
                }
                else
                {
                    if (!(fieldInfo.FieldType.BaseType == typeof(ZENDENIA_CLASS_BASE)))
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        return 0;
                    }
                    ZENDENIA_CLASS_BASE zendenia_CLASS_BASE = Activator.CreateInstance(fieldInfo.FieldType) as ZENDENIA_CLASS_BASE;
                    num += zendenia_CLASS_BASE.getSize();
                }
            }
        }
        return num;
    }
}
