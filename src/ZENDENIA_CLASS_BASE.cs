/*
 * Maps the public fields of a subclass onto a fixed-size byte layout in both directions: init
 * fills the fields from bytes, getBytes writes them back, and getSize gives the total length both
 * assume. All three walk GetType().GetFields() in the same order and skip names containing
 * "_____IGNORE", so each field's offset is the sum of the sizes before it. String and array
 * lengths come from the field name: the text after "_____" gives the byte count or the array
 * dimensions. Fields whose type derives directly from this class are nested records, handled
 * recursively through their own getSize.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

public class ZENDENIA_CLASS_BASE {
    /// <summary>
    /// Reads fields one after another from data. Before each primitive it checks how many bytes are
    /// left; on a shortfall or an unsupported field it calls ZENDENIA.zendeniaShow and stops,
    /// leaving that field and every later one unchanged. The flag reaches only the ushort and uint
    /// reads and nested records. Example: fields byte, ushort, int over a 5-byte array read 1 + 2
    /// bytes, find 2 left for the int and stop.
    /// </summary>
    public void init(byte[] data, bool isGaoWeiZaiQian = false)
    {
        MemoryStream memoryStream = new MemoryStream(data);
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        memoryStream.Position = 0;
        // Offsets are implied by this iteration order, which must be the same one getBytes and
        // getSize use.
        foreach (FieldInfo fieldInfo in GetType().GetFields())
        {
            if (!fieldInfo.Name.Contains("_____IGNORE"))
            {
                // Recomputed for every field because each read advances the stream position.
                long lRemain = data.Length - memoryStream.Position;
                if (fieldInfo.FieldType == typeof(byte))
                {
                    if (lRemain < 1)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadByte(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(bool))
                {
                    if (lRemain < 1)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadBoolean(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(ushort))
                {
                    if (lRemain < 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadUInt16(binaryReader, isGaoWeiZaiQian));
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    if (lRemain < 4)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    // Unlike the ushort and uint reads above, int, long, float and double are read
                    // without the flag.
                    fieldInfo.SetValue(this, ZENDENIA.readerReadInt32(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    if (lRemain < 4)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadUInt32(binaryReader, isGaoWeiZaiQian));
                }
                else if (fieldInfo.FieldType == typeof(long))
                {
                    if (lRemain < 8)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadInt64(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(float))
                {
                    if (lRemain < 4)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadFloat(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(string))
                {
                    string name = fieldInfo.Name;
                    // A string field name must split into exactly two parts on "_____". The second
                    // part is the field's byte length, so a name ending in "_____32" reserves 32
                    // bytes.
                    string[] arrName = name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (arrName.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    // The declared length counts bytes, not characters. Names beginning with "GBK"
                    // pass true to getStringWithByte; all other names pass false.
                    int iLen = ZENDENIA.parseInt(arrName[1]);
                    bool isGbk = name.StartsWith("GBK");
                    // When the field would reach or pass the end of the data, the code takes
                    // whatever remains and ends the loop. A trailing string can therefore come out
                    // shorter than declared: iLen 32 with 20 bytes left reads 20 bytes. Exactly
                    // iLen remaining also takes this path, so nothing after it is read.
                    if (lRemain <= iLen)
                    {
                        fieldInfo.SetValue(this, ZENDENIA.getStringWithByte(ZENDENIA.readerReadBytes(binaryReader, (int)lRemain), isGbk));
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.getStringWithByte(ZENDENIA.readerReadBytes(binaryReader, iLen), isGbk));
                }
                else if (fieldInfo.FieldType.BaseType == typeof(Array))
                {
                    int iLength = 0;
                    Type typeOne = null;
                    // getArr builds an empty array shaped by the field name, returns its total
                    // byte size through iLength and its element type through typeOne. The field's
                    // current value plays no part.
                    Array arr = getArr(fieldInfo.FieldType, fieldInfo.Name, ref iLength, ref typeOne);
                    // A null result means an unsupported element type or rank, or a malformed
                    // name. A zero-length array is rejected as well.
                    if (arr == null || arr.Length <= 0)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    // The whole array must fit in the remaining bytes; no partial array is read.
                    if (iLength > lRemain)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    // Arrays of nested records are filled element by element. Each element
                    // consumes exactly its own getSize() bytes and parses them with the same flag.
                    if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE))
                    {
                        if (arr.Rank == 1)
                        {
                            for (int i = 0; i < arr.Length; i++)
                            {
                                ZENDENIA_CLASS_BASE classBase = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                                // A fresh instance is created for every element, so elements never
                                // share state. Each one needs a public parameterless constructor.
                                classBase.init(ZENDENIA.readerReadBytes(binaryReader, classBase.getSize()), isGaoWeiZaiQian);
                                arr.SetValue(classBase, i);
                            }
                        }
                        else if (arr.Rank == 2)
                        {
                            // Two-dimensional record arrays are read row-major, with the last
                            // index varying fastest, matching the order getBytes writes.
                            for (int j = 0; j < arr.GetLength(0); j++)
                            {
                                for (int k = 0; k < arr.GetLength(1); k++)
                                {
                                    ZENDENIA_CLASS_BASE classBase = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                                    classBase.init(ZENDENIA.readerReadBytes(binaryReader, classBase.getSize()), isGaoWeiZaiQian);
                                    arr.SetValue(classBase, j, k);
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
                        // Primitive arrays are filled by copying iLength raw bytes straight into
                        // the array's memory. Elements therefore take the platform's in-memory
                        // byte order, and the flag has no effect on them. Both buffers are pinned
                        // so the garbage collector cannot move them during the copy, and both
                        // handles are freed right after it.
                        byte[] arrBData = ZENDENIA.readerReadBytes(binaryReader, iLength);
                        GCHandle handleArr = GCHandle.Alloc(arr, GCHandleType.Pinned);
                        GCHandle handleBytes = GCHandle.Alloc(arrBData, GCHandleType.Pinned);
                        IntPtr destination = Marshal.UnsafeAddrOfPinnedArrayElement(arr, 0);
                        IntPtr source = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(arrBData, 0);
                        ZENDENIA.memcpy(destination, source, iLength);
                        handleBytes.Free();
                        handleArr.Free();
                    }
                    fieldInfo.SetValue(this, arr);
                }
                else if (fieldInfo.FieldType == typeof(sbyte))
                {
                    if (lRemain < 1)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadSByte(binaryReader));
                }
                else if (fieldInfo.FieldType == typeof(double))
                {
                    if (lRemain < 8)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    fieldInfo.SetValue(this, ZENDENIA.readerReadDouble(binaryReader));
                }
                else
                {
                    // Any other type must have this class as its direct base. A grandchild class,
                    // or an unlisted primitive such as short or char, reports an error and ends
                    // the read.
                    if (fieldInfo.FieldType.BaseType != typeof(ZENDENIA_CLASS_BASE))
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    // The record's size decides how many bytes it consumes. A size of zero reads
                    // nothing but still assigns the new default instance.
                    ZENDENIA_CLASS_BASE classBase = Activator.CreateInstance(fieldInfo.FieldType) as ZENDENIA_CLASS_BASE;
                    int size = classBase.getSize();
                    if (size > 0)
                    {
                        byte[] arrBData = ZENDENIA.readerReadBytes(binaryReader, size);
                        classBase.init(arrBData, isGaoWeiZaiQian);
                    }
                    fieldInfo.SetValue(this, classBase);
                }
            }
        }
        binaryReader.Close();
        memoryStream.Close();
    }

    /// <summary>
    /// Gets the element type of an array type by cutting its FullName at '[', so "Ns.Rec[]" and
    /// "Ns.Rec[,]" both yield "Ns.Rec". A name with more than one '[', such as the jagged
    /// "Rec[][]", gives null.
    /// </summary>
    private Type getTypeOneFromArr(Type typeArr)
    {
        Type result = null;
        string[] arrName = typeArr.FullName.Split('[');
        if (arrName.Length == 2)
        {
            // Type.GetType with a plain, non-assembly-qualified name searches only the calling
            // assembly and the core library; anywhere else the lookup returns null.
            result = Type.GetType(arrName[0]);
        }
        return result;
    }

    /// <summary>
    /// Parses the dimensions after "_____" in strName, split on '_': one, two or three numbers give
    /// a rank-1, 2 or 3 array of the declared shape. length becomes the byte count, the element
    /// count times 1 for byte and bool, 2 for ushort, 4 for int, uint and float, 8 for long, or the
    /// record's getSize(). Example: an int[,] named "grid_____4_3" yields a 4×3 array and length
    /// 48. Element types not listed, such as double, leave result null.
    /// </summary>
    private Array getArr(Type typeArr, string strName, ref int length, ref Type typeOne)
    {
        Array result = null;
        if (strName == null)
        {
            return result;
        }
        // A null name, or one that does not split into exactly two parts, returns null before any
        // length is set.
        string[] arrName = strName.Split(new string[] { "_____" }, StringSplitOptions.None);
        if (arrName.Length != 2)
        {
            return result;
        }
        string[] arrSize = arrName[1].Split('_');
        if (arrSize.Length == 1)
        {
            length = ZENDENIA.parseInt(arrSize[0]);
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
                // From here on length holds bytes rather than elements: 4 ushorts become 8 bytes.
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
                // Any other element type is accepted only as a record deriving directly from this
                // class. Its byte length multiplies one default instance's getSize() by the
                // element count.
                typeOne = getTypeOneFromArr(typeArr);
                if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE))
                {
                    result = Array.CreateInstance(typeOne, length);
                    ZENDENIA_CLASS_BASE classBase = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                    length = classBase.getSize() * length;
                }
            }
        }
        else if (arrSize.Length == 2)
        {
            // Two numbers give rows and columns; bytes are rows × columns × element size, e.g. 2 ×
            // 3 ushorts = 12.
            int iLen0 = ZENDENIA.parseInt(arrSize[0]);
            int iLen1 = ZENDENIA.parseInt(arrSize[1]);
            if (typeArr == typeof(byte[,]))
            {
                result = new byte[iLen0, iLen1];
                length = iLen0 * iLen1;
                typeOne = typeof(byte);
            }
            else if (typeArr == typeof(bool[,]))
            {
                result = new bool[iLen0, iLen1];
                length = iLen0 * iLen1;
                typeOne = typeof(bool);
            }
            else if (typeArr == typeof(ushort[,]))
            {
                result = new ushort[iLen0, iLen1];
                length = iLen0 * iLen1 * 2;
                typeOne = typeof(ushort);
            }
            else if (typeArr == typeof(uint[,]))
            {
                result = new uint[iLen0, iLen1];
                length = iLen0 * iLen1 * 4;
                typeOne = typeof(uint);
            }
            else if (typeArr == typeof(int[,]))
            {
                result = new int[iLen0, iLen1];
                length = iLen0 * iLen1 * 4;
                typeOne = typeof(int);
            }
            else if (typeArr == typeof(long[,]))
            {
                result = new long[iLen0, iLen1];
                length = iLen0 * iLen1 * 8;
                typeOne = typeof(long);
            }
            else if (typeArr == typeof(float[,]))
            {
                result = new float[iLen0, iLen1];
                length = iLen0 * iLen1 * 4;
                typeOne = typeof(float);
            }
            else
            {
                typeOne = getTypeOneFromArr(typeArr);
                if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE))
                {
                    result = Array.CreateInstance(typeOne, iLen0, iLen1);
                    ZENDENIA_CLASS_BASE classBase = Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE;
                    length = classBase.getSize() * iLen0 * iLen1;
                }
            }
        }
        else if (arrSize.Length == 3)
        {
            // Three dimensions work the same way but cover primitive element types only.
            int iLen0 = ZENDENIA.parseInt(arrSize[0]);
            int iLen1 = ZENDENIA.parseInt(arrSize[1]);
            int iLen2 = ZENDENIA.parseInt(arrSize[2]);
            if (typeArr == typeof(byte[,,]))
            {
                result = new byte[iLen0, iLen1, iLen2];
                length = iLen0 * iLen1 * iLen2;
                typeOne = typeof(byte);
            }
            else if (typeArr == typeof(bool[,,]))
            {
                result = new bool[iLen0, iLen1, iLen2];
                length = iLen0 * iLen1 * iLen2;
                typeOne = typeof(bool);
            }
            else if (typeArr == typeof(ushort[,,]))
            {
                result = new ushort[iLen0, iLen1, iLen2];
                length = iLen0 * iLen1 * iLen2 * 2;
                typeOne = typeof(ushort);
            }
            else if (typeArr == typeof(uint[,,]))
            {
                result = new uint[iLen0, iLen1, iLen2];
                length = iLen0 * iLen1 * iLen2 * 4;
                typeOne = typeof(uint);
            }
            else if (typeArr == typeof(int[,,]))
            {
                result = new int[iLen0, iLen1, iLen2];
                length = iLen0 * iLen1 * iLen2 * 4;
                typeOne = typeof(int);
            }
            else if (typeArr == typeof(long[,,]))
            {
                result = new long[iLen0, iLen1, iLen2];
                length = iLen0 * iLen1 * iLen2 * 8;
                typeOne = typeof(long);
            }
            else if (typeArr == typeof(float[,,]))
            {
                result = new float[iLen0, iLen1, iLen2];
                length = iLen0 * iLen1 * iLen2 * 4;
                typeOne = typeof(float);
            }
            else
            {
                // Three-dimensional arrays of records are not built; the error is reported and
                // null is returned.
                ZENDENIA.zendeniaShow(true, null);
            }
        }
        return result;
    }

    /// <summary>
    /// Serializes the fields into a new array of exactly getSize() bytes, in the order init reads
    /// them. The MemoryStream wraps that fixed array and cannot grow, so each branch must write the
    /// bytes getSize counted for its field. Writing too many makes the writer throw; writing too
    /// few shifts later fields and leaves zeros at the end. When the flag is true, ushort and uint
    /// are written high byte first, while int, long, float and double always use BinaryWriter's
    /// little-endian order.
    /// </summary>
    public byte[] getBytes(bool isGaoWeiZaiQian = false)
    {
        int size = getSize();
        // A class with no mapped fields, or one whose getSize hit an error, serializes to an empty
        // array.
        if (size == 0)
        {
            return new byte[0];
        }
        byte[] arrBResult = new byte[size];
        MemoryStream memoryStream = new MemoryStream(arrBResult);
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
        memoryStream.Position = 0;
        // Malformed names and unsupported types below report an error and break out, so every
        // field after them stays zero.
        foreach (FieldInfo fieldInfo in GetType().GetFields())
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
                    ushort wValue = (ushort)fieldInfo.GetValue(this);
                    // With the flag, 0x1234 is written as 0x12 then 0x34; without it, BinaryWriter
                    // writes 0x34 then 0x12.
                    if (isGaoWeiZaiQian)
                    {
                        binaryWriter.Write((byte)(wValue >> 8));
                        binaryWriter.Write((byte)wValue);
                    }
                    else
                    {
                        binaryWriter.Write((ushort)fieldInfo.GetValue(this));
                    }
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    // Likewise 0x11223344 becomes 11 22 33 44 with the flag and 44 33 22 11
                    // without it.
                    if (isGaoWeiZaiQian)
                    {
                        uint dwValue = (uint)fieldInfo.GetValue(this);
                        binaryWriter.Write((byte)(dwValue >> 24));
                        binaryWriter.Write((byte)(dwValue >> 16));
                        binaryWriter.Write((byte)(dwValue >> 8));
                        binaryWriter.Write((byte)dwValue);
                    }
                    else
                    {
                        binaryWriter.Write((uint)fieldInfo.GetValue(this));
                    }
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    // The flag is ignored here.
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
                    // A string occupies exactly the iLen bytes named in its field, whatever its
                    // own length; null is written as an empty string.
                    string[] arrName = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (arrName.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    int iLen = ZENDENIA.parseInt(arrName[1]);
                    string str = (string)fieldInfo.GetValue(this);
                    if (str == null)
                    {
                        str = "";
                    }
                    byte[] arrBStr = ZENDENIA.getByteWithStr(str, fieldInfo.Name.StartsWith("GBK"));
                    byte[] arrBField = new byte[iLen];
                    // At most iLen − 1 bytes are copied into the zero-filled field, so its last
                    // byte is left zero. With iLen 16, a 20-byte encoding keeps 15 bytes plus a
                    // zero, and a 5-byte encoding is followed by 11 zeros.
                    int iCopy = (iLen - 1 > arrBStr.Length) ? arrBStr.Length : (iLen - 1);
                    ZENDENIA.memcpy(arrBField, arrBStr, iCopy, 0, 0);
                    binaryWriter.Write(arrBField);
                }
                else if (fieldInfo.FieldType == typeof(uint[]))
                {
                    // uint[] has its own branch ahead of the general array case: iLen elements of
                    // 4 bytes each, produced by BitConverter in the platform's byte order whatever
                    // the flag says. A shorter or null array is padded with zeros and a longer one
                    // is truncated. Example: "ids_____3" holding {7} writes the 4 bytes of 7, then
                    // 8 zero bytes.
                    string[] arrName = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (arrName.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    int iLen = ZENDENIA.parseInt(arrName[1]);
                    uint[] arrValue = (uint[])fieldInfo.GetValue(this);
                    byte[] arrBField = new byte[4 * iLen];
                    if (arrValue != null)
                    {
                        for (int i = 0; i < arrValue.Length && i < iLen; i++)
                        {
                            byte[] bytes = BitConverter.GetBytes(arrValue[i]);
                            ZENDENIA.memcpy(arrBField, bytes, 4, i * 4, 0);
                        }
                    }
                    binaryWriter.Write(arrBField);
                }
                else if (fieldInfo.FieldType == typeof(byte[]))
                {
                    // byte[] likewise gets a fixed-length field from its name.
                    string[] arrName = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (arrName.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    object value = fieldInfo.GetValue(this);
                    byte[] arrBField = new byte[ZENDENIA.parseInt(arrName[1])];
                    if (value != null)
                    {
                        // The copy is capped at the shorter of the two lengths, so a short or null
                        // array leaves zeros and a long one is truncated.
                        ZENDENIA.memcpy(arrBField, (byte[])value, Math.Min(arrBField.Length, ((byte[])value).Length));
                    }
                    binaryWriter.Write(arrBField);
                }
                else if (fieldInfo.FieldType.BaseType == typeof(Array))
                {
                    // In the general array case, getArr's fresh array supplies only the declared
                    // shape and byte length; arrValue holds the field's actual data.
                    int iLength = 0;
                    Type typeOne = null;
                    Array arr = getArr(fieldInfo.FieldType, fieldInfo.Name, ref iLength, ref typeOne);
                    Array arrValue = fieldInfo.GetValue(this) as Array;
                    // Record arrays are written element by element through each element's own
                    // getBytes, passing the flag on.
                    if (typeOne != null && typeOne.BaseType == typeof(ZENDENIA_CLASS_BASE) && iLength > 0)
                    {
                        if (arr.Rank == 1)
                        {
                            for (int j = 0; j < arr.Length; j++)
                            {
                                // A missing element, or a null array, is written as zero bytes of
                                // the record's size so that later offsets stay fixed.
                                ZENDENIA_CLASS_BASE classBase = arrValue?.GetValue(j) as ZENDENIA_CLASS_BASE;
                                if (classBase != null)
                                {
                                    binaryWriter.Write(classBase.getBytes(isGaoWeiZaiQian));
                                }
                                else
                                {
                                    classBase = (Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE);
                                    if (classBase != null)
                                    {
                                        binaryWriter.Write(new byte[classBase.getSize()]);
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
                                    // Row-major order, matching init.
                                    ZENDENIA_CLASS_BASE classBase = arrValue?.GetValue(k, l) as ZENDENIA_CLASS_BASE;
                                    if (classBase != null)
                                    {
                                        binaryWriter.Write(classBase.getBytes(isGaoWeiZaiQian));
                                    }
                                    else
                                    {
                                        classBase = (Activator.CreateInstance(typeOne) as ZENDENIA_CLASS_BASE);
                                        if (classBase != null)
                                        {
                                            binaryWriter.Write(new byte[classBase.getSize()]);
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
                    else if (typeOne != null && iLength > 0)
                    {
                        // A null primitive array becomes iLength zero bytes.
                        if (arrValue == null)
                        {
                            binaryWriter.Write(new byte[iLength]);
                            continue;
                        }
                        byte[] arrBField = new byte[iLength];
                        GCHandle handleBytes = GCHandle.Alloc(arrBField, GCHandleType.Pinned);
                        GCHandle handleArr = GCHandle.Alloc(arrValue, GCHandleType.Pinned);
                        IntPtr destination = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(arrBField, 0);
                        IntPtr source = Marshal.UnsafeAddrOfPinnedArrayElement(arrValue, 0);
                        // Raw memory is copied, at most iLength bytes. An array holding fewer
                        // bytes than declared leaves zeros after it: an int[] named "_____4" that
                        // holds 2 ints copies 8 of its 16 bytes.
                        ZENDENIA.memcpy(destination, source, Math.Min(iLength, Buffer.ByteLength(arrValue)));
                        handleArr.Free();
                        handleBytes.Free();
                        binaryWriter.Write(arrBField);
                    }
                    else
                    {
                        // Reached when getArr found no element type or the declared byte length is
                        // zero.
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
                    // Nested records follow the same direct-subclass rule as init.
                    if (fieldInfo.FieldType.BaseType != typeof(ZENDENIA_CLASS_BASE))
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        break;
                    }
                    ZENDENIA_CLASS_BASE classBase = fieldInfo.GetValue(this) as ZENDENIA_CLASS_BASE;
                    if (classBase != null)
                    {
                        binaryWriter.Write(classBase.getBytes(isGaoWeiZaiQian));
                    }
                    else
                    {
                        // A null record is written as zeros of its size, taken from a throwaway
                        // default instance.
                        binaryWriter.Write(new byte[(Activator.CreateInstance(fieldInfo.FieldType) as ZENDENIA_CLASS_BASE).getSize()]);
                    }
                }
            }
        }
        binaryWriter.Close();
        memoryStream.Close();
        return arrBResult;
    }

    /// <summary>
    /// Adds up the byte width of every mapped field, recursing into nested records through fresh
    /// instances. The result depends only on field types and names, never on their values. A
    /// malformed string name or an unsupported field type makes the whole size 0, which getBytes
    /// turns into an empty array.
    /// </summary>
    public int getSize()
    {
        int iSize = 0;
        foreach (FieldInfo fieldInfo in GetType().GetFields())
        {
            if (!fieldInfo.Name.Contains("_____IGNORE"))
            {
                if (fieldInfo.FieldType == typeof(byte))
                {
                    iSize++;
                }
                else if (fieldInfo.FieldType == typeof(bool))
                {
                    // BinaryWriter stores a bool as one byte, matching this count.
                    iSize++;
                }
                else if (fieldInfo.FieldType == typeof(ushort))
                {
                    iSize += 2;
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    iSize += 4;
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    iSize += 4;
                }
                else if (fieldInfo.FieldType == typeof(long))
                {
                    iSize += 8;
                }
                else if (fieldInfo.FieldType == typeof(float))
                {
                    iSize += 4;
                }
                else if (fieldInfo.FieldType == typeof(string))
                {
                    string[] arrName = fieldInfo.Name.Split(new string[] { "_____" }, StringSplitOptions.None);
                    if (arrName.Length != 2)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        return 0;
                    }
                    // The declared length alone counts, so the string's content never changes the
                    // size.
                    int iLen = ZENDENIA.parseInt(arrName[1]);
                    iSize += iLen;
                }
                else if (fieldInfo.FieldType.BaseType == typeof(Array))
                {
                    int iLength = 0;
                    Type typeOne = null;
                    // Adds whatever byte length getArr sets. When getArr matches nothing, no error
                    // is reported here and its partial length may be added.
                    getArr(fieldInfo.FieldType, fieldInfo.Name, ref iLength, ref typeOne);
                    iSize += iLength;
                }
                else if (fieldInfo.FieldType == typeof(sbyte))
                {
                    iSize++;
                }
                else if (fieldInfo.FieldType == typeof(double))
                {
                    iSize += 8;
                }
                else
                {
                    // The same direct-subclass rule as in init and getBytes; anything else makes
                    // the total 0.
                    if (fieldInfo.FieldType.BaseType != typeof(ZENDENIA_CLASS_BASE))
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        return 0;
                    }
                    ZENDENIA_CLASS_BASE classBase = Activator.CreateInstance(fieldInfo.FieldType) as ZENDENIA_CLASS_BASE;
                    // The size is computed on a new default instance, which needs a public
                    // parameterless constructor.
                    iSize += classBase.getSize();
                }
            }
        }
        return iSize;
    }
}
