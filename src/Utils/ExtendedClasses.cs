/*
 * Collects small shared helpers: EventArgs subclasses that each carry one readonly value, a
 * Stopwatch-based rate limiter, a wrapper pairing a value with display text, and static IO
 * helpers. The IO helpers read and write whole files as byte arrays, and the directory variants
 * call the single-file ones once per file. The serialization pair round-trips an object through a
 * byte array with BinaryFormatter. The types share no state, and the rate limiter has no timer of
 * its own, so it only advances when its IsReady property is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace dorronor.Utils
{
    #region EventArgs
    #region String
    /// <summary>
    /// Carries one string to event handlers; the value is set once in the constructor and cannot
    /// change afterwards.
    /// </summary>
    public class EventArgsString : EventArgs
    {
        public readonly string value;

        public EventArgsString(string val)
        {
            value = val;
        }
    } // end of class EventArgsString
    public class EventArgsStringArray : EventArgs
    {
        public readonly string[] value;
        public EventArgsStringArray(string[] pStringArray)
        {
            // The array is stored by reference, not copied, so later changes made through the
            // caller's array show up in value.
            value = pStringArray;
        }
    } // end of class EventArgsStringArray
    #endregion //String
    #region Bool
    public class EventArgsBool : EventArgs
    {
        public readonly Boolean value;

        public EventArgsBool(Boolean val)
        {
            value = val;
        }
    } // end of class EventArgsBool
    #endregion Bool

    #region UInt
    public class EventArgsUInt : EventArgs
    {
        public readonly UInt32 value;

        public EventArgsUInt(UInt32 pUInt)
        {
            value = pUInt;
        }
    } // end of class UInt
    #endregion UInt

    #region Int
    public class EventArgsInt : EventArgs
    {
        public readonly Int32 value;

        public EventArgsInt(Int32 pInt)
        {
            value = pInt;
        }
    } // end of class EventArgsInt
    public class EventArgsIntArray : EventArgs
    {
        public readonly Int32[] value;

        public EventArgsIntArray(Int32[] pIntArray)
        {
            value = pIntArray;
        }
    } // end of class EventArgsIntArray
    #endregion
    #endregion EventArgs

    /// <summary>
    /// Lets an action through at most once per WaitLimit milliseconds, counting from the first
    /// IsReady call after construction or Reset.
    /// </summary>
    public class SzFrequencyDelimiter
    {
        // you have to call IsReady frequently to make it work

        Stopwatch _stopWatch;
        long _milliSecToWait;
        /// <summary>
        /// Index of the last WaitLimit-sized interval that already returned true; IsReady compares
        /// the current interval with it.
        /// </summary>
        long _lastDiv;

        public SzFrequencyDelimiter()
        {
            _stopWatch = new Stopwatch();
        }
        /// <summary>
        /// Stopwatch.Reset also stops the watch, so the next IsReady call restarts timing and
        /// returns true at once.
        /// </summary>
        public void Reset()
        {
            _lastDiv = 0;
            _stopWatch.Reset();
        }

        public long WaitLimit
        {
            get { return _milliSecToWait; }
            set { _milliSecToWait = value; }
        }

        public bool IsReady
        {
            get
            {
                // A zero or negative WaitLimit turns the limiter off so every call returns true;
                // it also keeps the division below from dividing by zero.
                if (_milliSecToWait <= 0)
                    return true;
                // First call, or first after Reset: starts timing and lets the action through.
                if (!_stopWatch.IsRunning)
                {
                    _stopWatch.Reset();
                    _stopWatch.Start();
                    _lastDiv = 0;
                    return true;
                }
                // Number of whole intervals elapsed. With WaitLimit 100, calls at 0, 50, 120 and
                // 350 ms return true, false, true, true; the intervals skipped between 120 and 350
                // ms yield a single true, not several.
                long curDiv = _stopWatch.ElapsedMilliseconds / _milliSecToWait;
                if (curDiv > _lastDiv)
                {
                    _lastDiv = curDiv;
                    return true;
                }
                return false;
            }
        }
    }

    #region SzValueDescr<T>
    /// <summary>
    /// allowes a description text for a value of any type
    /// </summary>
    /// <typeparam name="T">type of the value</typeparam>
    public class SzValueDescr<T>
    {
        T mValue;
        string mText;

        public SzValueDescr(T pVal, string pText)
        {
            mValue = pVal;
            mText = pText;
        }
        public SzValueDescr(T pVal)
            : this(pVal, null)
        { }

        /// <summary>
        /// Builds one entry per value in the order Enum.GetValues returns them, each without text,
        /// so Text falls back to the enum's ToString; throws InvalidCastException when T is not an
        /// enum.
        /// </summary>
        public static SzValueDescr<T>[] GetAllEnumDescr()
        {
            if (!typeof(T).IsEnum)
                throw new InvalidCastException(typeof(T).Name + " is not an enum type");

            List<SzValueDescr<T>> lst = new List<SzValueDescr<T>>();

            foreach (T val in Enum.GetValues(typeof(T)))
            {
                lst.Add(new SzValueDescr<T>(val));
            }

            return lst.ToArray();
        }

        public T Value
        { get { return mValue; } }
        public string Text
        {
            get
            {
                // With no text set, Text falls back to the value's ToString, or null for a null
                // value; setting Text to null restores this fallback.
                if (mText == null)
                {   // return to string of value
                    if (mValue == null)
                        return null;
                    return mValue.ToString();
                }
                return mText;
            }
            set { mText = value; }
        }
    }
    #endregion

    /// <summary>
    /// common IO funcitons
    /// </summary>
    public static class IOUtils
    {
        public static byte[] ReadBinaryFileContent(string pFullFileName)
        {
            FileStream fStream = null;
            BinaryReader bReader = null;
            byte[] oFileContent = null;

            try
            {
                // The file is opened before its length is read, so a missing file fails here; the
                // length from FileInfo decides how many bytes ReadBytes returns.
                fStream = new FileStream(pFullFileName, FileMode.Open, FileAccess.Read);
                bReader = new BinaryReader(fStream);
                FileInfo fileInfo = new FileInfo(pFullFileName);
                long fileLen = fileInfo.Length;
                oFileContent = bReader.ReadBytes((int)fileLen);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the reader and then the stream in every case, including while an
                // exception is propagating.
                if (bReader != null)
                    bReader.Close();
                if (fStream != null)
                {
                    fStream.Close();
                    fStream.Dispose();
                }
            }
            return oFileContent;
        }
        public static void WriteBinaryFileContent(string pFullFileName, byte[] pFileContent)
        {
            FileStream fStream = null;
            BinaryWriter bWriter = null;
            try
            {
                // FileMode.Create makes a new file or truncates an existing one, so any previous
                // content is replaced entirely.
                fStream = new FileStream(pFullFileName, FileMode.Create, FileAccess.Write);
                bWriter = new BinaryWriter(fStream);
                bWriter.Write(pFileContent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bWriter != null)
                { bWriter.Flush(); bWriter.Close(); }
                if (fStream != null)
                {
                    fStream.Close();
                    fStream.Dispose();
                }
            }
        }
        /// <summary>
        /// Same as the overload below with the pattern "*", so every file directly in pDir is read,
        /// without subdirectories.
        /// </summary>
        public static void ReadBinaryFilesFromDir(string pDir, out string[] oFullFileNames, out string[] oFileNames, out byte[][] oFileContents)
        {
            ReadBinaryFilesFromDir(pDir, "*", out oFullFileNames, out oFileNames, out oFileContents);
        }
        public static void ReadBinaryFilesFromDir(string pDir, string pSearchPattern, out string[] oFullFileNames, out string[] oFileNames, out byte[][] oFileContents)
        {
            oFullFileNames = null;
            oFileNames = null;
            oFileContents = null;
            try
            {
                // When pDir does not exist, all three outputs stay null rather than becoming empty
                // arrays, so callers must check for null.
                if (Directory.Exists(pDir))
                {
                    string[] files = Directory.GetFiles(pDir, pSearchPattern);
                    List<string> retFileNames = new List<string>(files.Length);
                    List<byte[]> retContents = new List<byte[]>(files.Length);
                    // The outputs are parallel: index i of each holds the full path, the bare name
                    // and the content of the same file, in the order Directory.GetFiles returns
                    // them.
                    foreach (string fullFileName in files)
                    {
                        retFileNames.Add(Path.GetFileName(fullFileName));
                        byte[] fileContent = ReadBinaryFileContent(fullFileName);
                        retContents.Add(fileContent);
                    }
                    oFullFileNames = files;
                    oFileNames = retFileNames.ToArray();
                    oFileContents = retContents.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static void WriteBinaryFilesToDir(string pDir, string[] pFileNames, byte[][] pFileContents)
        {
            // Names and contents must pair up one to one; files are written in order, so a failure
            // partway leaves the earlier files already written.
            if (pFileNames.Length != pFileContents.GetLength(0))
            {
                throw new ArgumentOutOfRangeException("pFileNames and pFileContents have not the same number of elements.");
            }
            for (int i = 0; i < pFileNames.Length; i++)
            {
                // Path.Combine joins directory and name; the directory must already exist, because
                // FileStream does not create it.
                IOUtils.WriteBinaryFileContent(Path.Combine(pDir, pFileNames[i]), pFileContents[i]);
            }
        }
        public static byte[] SerializeObjectToBytes(object pSerializableObject)
        {
            MemoryStream stream = null;
            BinaryReader bReader = null;
            byte[] oRetBytes = null;
            try
            {
                stream = new MemoryStream();
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The object and everything it references must be serializable, otherwise
                // Serialize throws.
                b.Serialize(stream, pSerializableObject);
                stream.Seek(0, SeekOrigin.Begin); // rewind
                // Reading starts at position 0, so the entire serialized stream, whose length is
                // its byte count, becomes the result.
                bReader = new BinaryReader(stream);
                oRetBytes = bReader.ReadBytes((int)bReader.BaseStream.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bReader != null)
                    bReader.Close();
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
            return oRetBytes;
        }
        /// <summary>
        /// Reverses SerializeObjectToBytes: the bytes are wrapped in a read-only MemoryStream, and
        /// the caller must cast the returned object to its type.
        /// </summary>
        public static object DeserializeObjectFromBytes(byte[] pData)
        {
            MemoryStream stream = null;
            object oRetObject = null;
            try
            {
                stream = new MemoryStream(pData, false);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                oRetObject = b.Deserialize(stream);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
            return oRetObject;
        }
    }
}
