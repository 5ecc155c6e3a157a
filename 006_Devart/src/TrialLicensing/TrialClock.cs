/*
 * Tracks a product trial by keeping a randomized, key-scrambled data file and checking its stored
 * dates against the current time and the timestamps of a shared file in the user profile folders.
 * StartMonitor launches a background loop that uses reflection to find a static four-slot object
 * array in this assembly, waits until slot 3 holds a path, then every five minutes runs
 * RefreshWorker.Refresh on a new thread, which stores the ValidateTrial result in slot 0.
 * ValidateTrial serializes the work across processes with a named mutex and calls
 * CalculateTrialState, which reads the file through ProcessDataFromFile and, when its checks pass,
 * rewrites the file into a freshly randomized buffer. All file, path and time operations go
 * through reflection, using member and type names decoded at runtime from byte arrays XORed with
 * the assembly public key.
 */
using System.Text;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;
using Devart.Shell.Utils;

namespace TrialLicensing
{
    static class TrialClock
    {
        /// <summary>
        /// Ticks in one day; used to turn the stored total trial length into whole days for the
        /// packed result.
        /// </summary>
        private static long oneDay = TimeSpan.TicksPerDay;
        /// <summary>
        /// Default trial length of 30 days in ticks, used when no total was read from the file
        /// (totalTimeTickCount still zero).
        /// </summary>
        private static long timeSpan = TimeSpan.TicksPerDay * 30;
        /// <summary>
        /// Tick value of the current time recorded at the end of the last CalculateTrialState call;
        /// zero until the first call completes. A new check less than 1000 ticks after it is
        /// treated as a time delay.
        /// </summary>
        private static long lastCheckTicks = 0;
        /// <summary>
        /// Hash of the most recent ValidateTrial result, written from the refresh worker threads;
        /// volatile makes each write visible to other threads without a lock.
        /// </summary>
        private static volatile int resultHash = 0;
        /// <summary>
        /// The static object-array field found by FindDataField, shared by MonitorLoop and
        /// RefreshWorker; null until MonitorLoop assigns it.
        /// </summary>
        private static FieldInfo offset = null;

        /// <summary>
        /// Splits value into four little-endian bytes and hashes them with HashBytes, so 0x01020304
        /// is hashed as the bytes {4, 3, 2, 1}.
        /// </summary>
        private static int HashValue(int value)
        {
            // The first cast already keeps only the low eight bits, so the masks on the upper
            // bytes give the same result as plain casts.
            byte[] array = new byte[] { (byte)value, (byte)(value >> 8), (byte)((value >> 16) & 0xFF), (byte)((value >> 24) & 0xFF) };
            // With a count of 4 the word loop in HashBytes runs exactly once and its remainder
            // branch is skipped.
            return HashBytes(array, 0, 4);
        }

        /// <summary>
        /// Mixes the data four bytes at a time: each step multiplies the running value by 33 with a
        /// shift and add, adds its top bits, and XORs in the next word; the total is then scaled by
        /// a fixed multiplier. Raw pointers are used, so offset and count must stay inside the
        /// array.
        /// </summary>
        private static unsafe int HashBytes(byte[] data, int offset, int count)
        {
            // Pinning the array keeps the garbage collector from moving it while the pointers read
            // from it.
            fixed (byte* beginPtr = data)
            {
                // Fixed seed, so equal input always produces equal hashes.
                int result = 352654597;

                // Read 4 bytes at a time.
                int* pData = (int*)(beginPtr + offset);
                // Number of whole 32-bit words; for count 4 this is 1 and nRest below is 0.
                int nInt = count >> 2;
                for (int i = 0; i < nInt; ++i)
                {
                    // (result << 5) + result equals result * 33; result >> 27 is an arithmetic
                    // shift, so a negative running value feeds ones into the low bits.
                    result = ((result << 5) + result + (result >> 27)) ^ *pData;
                    ++pData;
                }

                // Read the rest (if any).
                int nRest = count & 3;
                // Entered only when count is not a multiple of four.
                if (nRest != 0)
                {
                    int value = 0;
                    byte* pBytes = (byte*)pData;
                    if (nRest == 3)
                        value = *pBytes | *(pBytes + 1) << 8 | *(pBytes + 1) << 16;
                    else if (nRest == 2)
                        value = *pBytes | *(pBytes + 1) << 8;
                    else if (nRest == 1)
                        value = *pBytes | *(pBytes + 1) << 8;
                    // The leftover bytes are folded in with the same mixing step as a full word.
                    result = ((result << 5) + result + (result >> 27)) ^ value;
                }

                // unchecked lets the final multiply wrap around instead of throwing, even in a
                // checked build.
                return unchecked(result * 1566083941);
            }
        }

        /// <summary>
        /// Starts MonitorLoop on its own thread and returns at once; the three parameters are
        /// ignored and the result is always Guid.Empty.
        /// </summary>
        private static Guid StartMonitor(sbyte reserved1, ushort reserved2, uint reserved3)
        {
            Thread newThread = new Thread(MonitorLoop);
            // A background thread does not keep the process alive when all foreground threads have
            // finished.
            newThread.IsBackground = true;
            newThread.Start();
            return Guid.Empty;
        }

        /// <summary>
        /// Waits until the shared array receives a trial file path, then starts a refresh every
        /// five minutes for the rest of the process lifetime.
        /// </summary>
        private static void MonitorLoop()
        {
            // Stored in the shared static field so that RefreshWorker.Refresh can read and write
            // the same array.
            offset = FindDataField();
            // When no type has the expected pair of fields the thread ends and no refresh ever
            // runs.
            if (offset == null)
                return;

            object[] data;
            var context = new RefreshWorker();
            context.productId = Guid.Empty;
            context.versionId = Guid.Empty;
            context.trialFilePath = null;
            // Polls every 10 ms until slot 3 is filled; slots 1 and 2 must then hold Guids and
            // slot 3 a string, or the casts throw and end the thread.
            for (;;)
            {
                data = offset.GetValue(null) as object[];
                if (data[3] != null)
                {
                    context.productId = (Guid)data[1];
                    context.versionId = (Guid)data[2];
                    context.trialFilePath = (string)data[3];
                    break;
                }
                Thread.Sleep(10);
            }

            // The delegate is created once on the first pass and reused for every later thread.
            ThreadStart ws = null;
            for (;;)
            {
                if (ws == null)
                    ws = context.Refresh;
                // Each refresh gets a new thread, so a ValidateTrial call blocked on the mutex
                // does not delay the next scheduled start; runs may overlap.
                Thread workThread = new Thread(ws);
                workThread.Start();
                // 300000 ms is five minutes between thread starts.
                Thread.Sleep(300000);
            }

        }

        /// <summary>
        /// Scans every type in this assembly for a non-public static uint field holding a fixed
        /// constant together with a non-public static object-array field of length four, and
        /// returns the array field of the first type that has both, or null when none does.
        /// </summary>
        private static FieldInfo FindDataField()
        {
            // finding data field
            Assembly targetAssembly = typeof(TrialClock).Assembly;
            uint p1 = 1235;
            uint p2 = 4058173169;
            // 1235 + 4058173169 = 4058174404, which fits in a uint; a uint field must hold exactly
            // this value to count.
            uint pag = p1 + p2;
            foreach (var type in targetAssembly.GetTypes())
            {
                // Reset for each type, so both fields must be found on the same type.
                FieldInfo dataField = null;
                FieldInfo dayField = null;
                // A null filter returns every non-public static field declared on this type.
                MemberInfo[] fields = type.FindMembers(MemberTypes.Field, BindingFlags.NonPublic | BindingFlags.Static, null, null);

                foreach (FieldInfo field in fields)
                {
                    // Reads the current value of the static field; if several uint fields match,
                    // the last one wins.
                    if (field.FieldType == typeof(uint) && (uint)field.GetValue(null) == pag)
                        dayField = field;
                    if (field.FieldType == typeof(object[]))
                    {
                        object[] value = field.GetValue(null) as object[];
                        // Only a non-null array of exactly four elements qualifies, matching the
                        // four slots used by MonitorLoop and RefreshWorker.
                        if (value != null && (value.Length == 4))
                            dataField = field;
                    }
                }

                if (dataField != null && dayField != null)
                    return dataField;
            }
            return null;
        }

        /// <summary>
        /// Runs CalculateTrialState while holding a machine-wide named mutex derived from the
        /// product id, so processes checking the same product do not read and write its trial file
        /// at the same time. Returns the packed value from CalculateTrialState.
        /// </summary>
        internal static int ValidateTrial(Guid productId, Guid versionId, string trialFilePath)
        {
            // The mutex name is the product id text plus a fixed suffix, so every process checking
            // the same product uses the same mutex.
            string mutexName = productId.ToString() + "VHJpYWxEYXlzTGVmdA==";

            bool retryMutex = true;
            int daysLeft = 0;
            // Repeats the whole attempt when the mutex turns out to have been abandoned by another
            // thread or process.
            while (retryMutex)
            {
                using (var m = new Mutex(false, mutexName))
                {
                    try
                    {
                        // Cleared before waiting, so any outcome other than
                        // AbandonedMutexException ends the loop after this pass.
                        retryMutex = false;
                        // Waits with no timeout until the mutex is owned.
                        m.WaitOne();

                        daysLeft = CalculateTrialState(productId, versionId, trialFilePath);
                    }
                    catch (AbandonedMutexException e)
                    {
                        // An AbandonedMutexException from WaitOne still grants ownership, so the
                        // finally below releases it and the calculation is retried on a new pass.
                        retryMutex = true;
                        Tracer.WriteException(e);
                    }
                    finally
                    {
                        // Releases ownership after each attempt, including the abandoned one.
                        m.ReleaseMutex();
                    }
                }
            }

            // Holds the result of the successful pass; if CalculateTrialState throws anything
            // else, the exception propagates instead.
            return daysLeft;
        }

        /// <summary>
        /// Reads the stored time bounds from the trial file, decides whether the clock and file
        /// timestamps look consistent, rewrites the file when they do, and returns two 9-bit
        /// numbers packed into one int.
        /// </summary>
        private static int CalculateTrialState(Guid productId, Guid versionId, string trialFilePath)
        {
            // All three bounds start at the initial value of the time type and are replaced only
            // when a file header is read successfully.
            object lowTimeBound = GetInitialTime();
            object ticksDayAdvanced = GetInitialTime();
            object nextDate = GetInitialTime();
            // Total trial length read from the file in ticks; zero means nothing was read.
            long totalTimeTickCount = 0;
            // Derived count returned in the low bits; stays zero unless the consistency checks
            // below pass.
            long extTickCount = 0;
            // Decides whether the file is rewritten in the second region.
            bool isFirstCheck = false;
            // Blocks read from the file with the main header first; set only by a successful
            // ProcessDataFromFile call.
            List<KeyValuePair<int, byte[]>> extendDataList = null;

            // The current time, compared against the latest timestamp of the shared profile file
            // from GetCommonFileTime.
            object commLoadModificationTimeUtc = IncompleteTickCount();
            object commSaveModificationTimeUtc = GetCommonFileTime();
            // TruncateTime rebuilds each value from its first five parts with the last two set to
            // zero, so both sides are normalized the same way before they are compared.
            commLoadModificationTimeUtc = TruncateTime(commLoadModificationTimeUtc);
            commSaveModificationTimeUtc = TruncateTime(commSaveModificationTimeUtc);

            // Key derived from registry values; GetMachineKey returns null when neither registry
            // path exists.
            byte[] dataKey = GetMachineKey();

            #region process of reading data from existing file

            // Any ArgumentException, or an exception of one of the two types resolved at runtime,
            // is swallowed below and leaves the defaults in place.
            try
            {
                object commRegistryStorage = null;
                // When the file does not exist the storage stays null and reading is skipped.
                if (IsFileExisted(trialFilePath))
                    commRegistryStorage = OpenReadStream(trialFilePath);

                try
                {
                    // Files shorter than 48 bytes are treated as if there were no data.
                    if (commRegistryStorage != null && GetDataLength(commRegistryStorage) >= 48)
                    {
                        // Tries the machine key first and then the fallback key taken from the
                        // public key; a failed attempt returns before assigning any ref value, so
                        // the second attempt starts from the same defaults.
                        if (ProcessDataFromFile(commRegistryStorage, dataKey, ref lowTimeBound, ref ticksDayAdvanced, ref nextDate, ref totalTimeTickCount, productId, versionId, out extendDataList)
                            || ProcessDataFromFile(commRegistryStorage, GetFallbackKey(), ref lowTimeBound, ref ticksDayAdvanced, ref nextDate, ref totalTimeTickCount, productId, versionId, out extendDataList))
                        {
                            // Two checks closer than 1000 ticks apart count as a time delay.
                            bool isSystemTimeDelay = (lastCheckTicks != 0) && (TickCount(IncompleteTickCount()) - lastCheckTicks < 1000);

                            if (!isSystemTimeDelay)
                            {
                                // Measures how far the clock moves across a 25 ms sleep; an
                                // advance of less than 100000 ticks also counts as a delay.
                                long currentTOD = TickCount(IncompleteTickCount());
                                System.Threading.Thread.Sleep(25);
                                long newTOD = TickCount(IncompleteTickCount());
                                isSystemTimeDelay = (newTOD - currentTOD) < 100000;
                            }
                            // Requires no delay, nextDate before ticksDayAdvanced, the current
                            // time not earlier than the shared file time, and the shared file time
                            // between nextDate (inclusive) and ticksDayAdvanced (exclusive).
                            if (!isSystemTimeDelay && CompareAsUTC(nextDate, ticksDayAdvanced) < 0 &&
                                CompareAsUTC(commLoadModificationTimeUtc, commSaveModificationTimeUtc) >= 0 &&
                                CompareAsUTC(commSaveModificationTimeUtc, nextDate) >= 0 &&
                                CompareAsUTC(commSaveModificationTimeUtc, ticksDayAdvanced) < 0)
                            {
                                // Adds a fixed 863400000000 ticks to the gap between
                                // ticksDayAdvanced and the shared file time, then converts that
                                // tick span to an int through ConvertSpan.
                                extTickCount = ConvertSpan(TickCount(ticksDayAdvanced) - TickCount(commSaveModificationTimeUtc) + 863400000000L);
                                // Passing every check also marks the file for rewriting.
                                isFirstCheck = true;
                            }
                            else
                            {
                                // Otherwise the file is rewritten only when the current time is at
                                // or after the shared file time and still before nextDate.
                                isFirstCheck = (CompareAsUTC(commLoadModificationTimeUtc, commSaveModificationTimeUtc) >= 0) &&
                                               (CompareAsUTC(commLoadModificationTimeUtc, nextDate) < 0);
                            }
                        }
                    }
                }
                finally
                {
                    // Closes the stream even when processing throws; CloseStream does nothing for
                    // null.
                    CloseStream(commRegistryStorage);
                }
            }
            catch (Exception e)
            {
                // Rethrows every exception except the ignored kinds, which leave the defaults and
                // skip straight to writing.
                if (!(e is ArgumentException || e.GetType() == GetFirstIgnoredExceptionType() || e.GetType() == GetSecondIgnoredExceptionType()))
                    throw;
            }
            #endregion

            #region process of writing data into file
            try
            {
                // isFirstCheck is set only after a successful read, so extendDataList is non-null
                // inside this block.
                if (isFirstCheck)
                {
                    // A buffer of 728 to 953 random bytes into which the header and blocks are
                    // placed at random positions.
                    byte[] preHeader = CreatePreHeader();
                    int preHeaderLength = preHeader.Length;
                    // startDataPos lies in [L/4, L/2) for buffer length L; with L = 800 it is 200
                    // + (tick % 200), between 200 and 399.
                    int startDataPos = (preHeaderLength >> 2) + Math.Abs(Environment.TickCount) % (preHeaderLength >> 2);
                    // The main header is 68 bytes: product id at 0, version id at 16, four 64-bit
                    // values at 32, 40, 48 and 56, checksum at 64.
                    uint dataLength = 68;

                    // The last four random bytes serve as masks and stay in the file; the reader
                    // reads them back from the same place to undo the XOR.
                    int preHeaderStartDataSize = preHeader[preHeaderLength - 1] << 8 | preHeader[preHeaderLength - 2];
                    int preHeaderDataLength = preHeader[preHeaderLength - 3] << 8 | preHeader[preHeaderLength - 4];

                    // The next date written becomes the later of the shared file time and the
                    // stored nextDate.
                    long todayOffset = TickCount(commSaveModificationTimeUtc);
                    if (TickCount(nextDate) > todayOffset)
                        todayOffset = TickCount(nextDate);

                    //write value of main data header
                    WriteInt16(preHeader, 0, (int)(startDataPos ^ preHeaderStartDataSize));
                    // The length word sits just before the header and stores 68 XORed with the
                    // second mask.
                    WriteInt16(preHeader, 2 + startDataPos, (int)(dataLength ^ preHeaderDataLength));

                    // The main header follows its two-byte length word.
                    int mainHeaderPosition = 2 + startDataPos + 2;

                    //write value of main header
                    byte[] mainHeaderData = extendDataList[0].Value;
                    // Replaces the 64-bit value at offset 56, which the reader loads as nextDate.
                    WriteInt64(mainHeaderData, 56, todayOffset);
                    // The checksum covers the first 64 bytes plus the header position, matching
                    // the reader, which adds mainHeaderIndex; the old checksum becomes invalid
                    // once the header moves.
                    int checkInt = ComputeChecksum(mainHeaderData, 0, (int)(dataLength - 4)) + startDataPos;
                    WriteInt32(mainHeaderData, (int)(dataLength - 4), checkInt);
                    // Copies the header into the buffer just after its length word.
                    CopyBytes(preHeader, mainHeaderPosition, mainHeaderData, (int)dataLength);

                    // Ranges (start, length) already in use, so the extended blocks placed below
                    // do not land on them.
                    List<KeyValuePair<int, int>> filledPreHeader = new List<KeyValuePair<int, int>>();
                    // Reserves the two-byte position word at the start.
                    filledPreHeader.Add(new KeyValuePair<int, int>(0, 2));
                    // Reserves the last eight bytes, which include the four mask bytes.
                    filledPreHeader.Add(new KeyValuePair<int, int>(preHeaderLength - 8, 8));
                    // Covers the length word, the header and the two-byte link written after it.
                    filledPreHeader.Add(new KeyValuePair<int, int>(mainHeaderPosition - 2, 2 + (int)dataLength + 2));
                    // Now points at the link slot right after the main header.
                    mainHeaderPosition += (int)dataLength;

                    Random rand = new Random(Environment.TickCount);

                    //write value of extended data headers
                    for(int indexE = 1; indexE < extendDataList.Count; indexE ++)
                    {
                        // The key of each entry is its byte length.
                        int tagID = extendDataList[indexE].Key;
                        byte[] extensionHeaderData = extendDataList[indexE].Value;
                        int currentDataPos;
                        
                        do
                        {
                            // Candidate start in [4, L - 8).
                            currentDataPos = rand.Next(4, preHeaderLength - 8);

                            bool isNotCoincidence = true;
                            for (int indexC = 0; indexC < filledPreHeader.Count; indexC++)
                            {
                                int fReg1 = filledPreHeader[indexC].Key;
                                int fReg2 = fReg1 + filledPreHeader[indexC].Value;
                                // Rejects the candidate when its start or the point 2 + length + 2
                                // bytes past it falls inside a used range; only those two points
                                // are checked.
                                if ((currentDataPos >= fReg1 && currentDataPos < fReg2) 
                                    || (currentDataPos + 2 + tagID + 2 >= fReg1 && currentDataPos + 2 + tagID + 2 < fReg2))
                                {
                                    isNotCoincidence = false;
                                    break;
                                }
                            }
                            if (isNotCoincidence)
                                break;
                        }
                        while (true);

                        // Records the new block from two bytes before the candidate, covering the
                        // link, the length word and the data.
                        filledPreHeader.Add(new KeyValuePair<int, int>(currentDataPos - 2, 2 + tagID + 2));
                        // The previous link slot stores the absolute offset of this block, so the
                        // reader can follow the chain.
                        WriteInt16(preHeader, mainHeaderPosition, currentDataPos);
                        mainHeaderPosition = currentDataPos;
                        // Each block starts with its two-byte length, followed by its data.
                        WriteInt16(preHeader, mainHeaderPosition, tagID);
                        mainHeaderPosition += 2;

                        CopyBytes(preHeader, mainHeaderPosition, extensionHeaderData, tagID);
                        mainHeaderPosition += tagID;
                    }

                    // -1 is written as 0xFFFF; the reader sees 65535, which is beyond any buffer
                    // size and ends the chain.
                    WriteInt16(preHeader, mainHeaderPosition, -1);  //end of file

                    // XORs the whole buffer with both keys from position 0, so byte p uses key[p %
                    // keyLength], just as the reader does when it passes absolute file offsets.
                    XorWithKey(preHeader, 0, preHeaderLength, 0, dataKey);
                    XorWithKey(preHeader, 0, preHeaderLength, 0, GetPublicKey());

                    try
                    {
                        // Up to three write attempts 200 ms apart; the third failure throws
                        // OperationAbortedException, which the empty catch below discards, so a
                        // failed write does not stop the check.
                        for (int i = 0; i < 3; i++)
                        {
                            try
                            {
                                // Clears the read-only attribute so the file can be opened for
                                // writing.
                                ClearReadOnly(trialFilePath);
                                object comSaveStream = OpenWriteStream(trialFilePath);
                                WriteStream(comSaveStream, preHeader, 0, preHeaderLength);
                                CloseStream(comSaveStream);
                                break;
                            }
                            catch
                            {
                                if (i == 2)
                                {
                                    throw new Devart.Shell.OperationAbortedException();
                                }
                                Thread.Sleep(200);
                            }
                        }
                    }
                    catch
                    { }
                }
            }
            catch (Exception e)
            {
                if (!(e is ArgumentException || e.GetType() == GetFirstIgnoredExceptionType()|| e.GetType()== GetSecondIgnoredExceptionType()))
                    throw;

                // An ignored failure while building the new file also discards the computed count.
                extTickCount = 0;
            }

            #endregion

            // Falls back to the 30-day default when no total was read.
            if (totalTimeTickCount == 0)
                totalTimeTickCount = timeSpan;

            //save last check time
            lastCheckTicks = TickCount(IncompleteTickCount());

            // Packs the low 9 bits of extTickCount into bits 0-8 and the low 9 bits of total days
            // into bits 16-24; 12 and 30 days give 12 | (30 << 16) = 1966092.
            return unchecked((int)((extTickCount & 0x1FF) | (((totalTimeTickCount / oneDay) & 0x1FF) << 16)));
        }

        /// <summary>
        /// Decodes the trial file: every region read is XORed with dataKey and the public key
        /// starting from its file offset. Returns false, leaving the ref values unchanged, when the
        /// header position, length, ids or checksum do not match; otherwise it fills the bounds and
        /// collects the main header and the chained extended blocks.
        /// </summary>
        private static bool ProcessDataFromFile(object commRegistryStorage, byte[] dataKey, ref object lowTimeBound, ref object ticksDayAdvanced, ref object nextDate, ref long totalTimeTickCount, Guid productId, Guid versionId, out List<KeyValuePair<int, byte[]>> extendDataList)
        {
            extendDataList = null;

            byte[] cryptKey = GetPublicKey();

            // Sized for the main header and reused for the shorter reads before it.
            byte[] data = new byte[68];
            int dataLength = (int)GetDataLength(commRegistryStorage);
            // The last four bytes hold the two masks.
            int indexPosition = dataLength - 4;

            SeekStream(commRegistryStorage, indexPosition, 0);
            ReadStream(commRegistryStorage, data, 0, 4);

            //xOr header and shuffle key only with cryptation key
            XorWithKey(data, 0, 4, indexPosition, dataKey);
            XorWithKey(data, 0, 4, indexPosition, cryptKey);

            //getting data length and start data position
            int hlStartDataPosition = (ushort)ReadInt16(data, 2);
            int hlDataLength = (ushort)ReadInt16(data, 0);

            SeekStream(commRegistryStorage, 0, 0);
            ReadStream(commRegistryStorage, data, 0, 2);

            //xOr header and shuffle key only with cryptation key
            XorWithKey(data, 0, 2, 0, dataKey);
            XorWithKey(data, 0, 2, 0, cryptKey);

            //getting starting point of main header
            int mainHeaderIndex = (ushort)ReadInt16(data, 0) ^ hlStartDataPosition;
            // The header, its length word and the reserved tail must fit; with a 800-byte file,
            // index 730 gives 730 + 76 = 806 and is rejected.
            if (mainHeaderIndex + 68 + 8 > dataLength)
                return false;


            // The length word sits right before the header, as the writer places it.
            indexPosition = 2 + mainHeaderIndex;

            //read main header length
            SeekStream(commRegistryStorage, indexPosition, 0);
            ReadStream(commRegistryStorage, data, 0, 2);

            //xOr header and shuffle key only with cryptation key
            XorWithKey(data, 0, 2, indexPosition, dataKey);
            XorWithKey(data, 0, 2, indexPosition, cryptKey);

            int mlDataLength = (ushort)ReadInt16(data, 0) ^ hlDataLength;
            // Only a 68-byte main header is accepted.
            if (mlDataLength != 68)
                return false;

            //read main header
            indexPosition = 2 + mainHeaderIndex + 2;
            SeekStream(commRegistryStorage, indexPosition, 0);
            ReadStream(commRegistryStorage, data, 0, mlDataLength);
            //xOr header and shuffle key only with cryptation key
            XorWithKey(data, 0, mlDataLength, indexPosition, dataKey);
            XorWithKey(data, 0, mlDataLength, indexPosition, cryptKey);

            Guid fileProductId = ReadGuid(data, 0);
            // A file written for another product or version is rejected.
            if (fileProductId != productId)
                return false;

            Guid fileVersionId = ReadGuid(data, 16);
            if (fileVersionId != versionId)
                return false;

            int fileCrc = ReadInt32(data, mlDataLength - 4);
            // Adds the header position to the checksum, matching the writer.
            int calculatedCrc = ComputeChecksum(data, 0, mlDataLength - 4) + mainHeaderIndex;
            if ((fileCrc ^ calculatedCrc) != 0)
                return false;

            //this is main header
            lowTimeBound = CreateTimeFromTicks(ReadInt64(data, 32));
            totalTimeTickCount = ReadInt64(data, 40);
            ticksDayAdvanced = CreateTimeFromTicks(ReadInt64(data, 48));
            nextDate = CreateTimeFromTicks(ReadInt64(data, 56));

            //process the extended data
            extendDataList = new List<KeyValuePair<int, byte[]>>();
            // The main header goes first, so the writer finds it at extendDataList[0].
            extendDataList.Add(new KeyValuePair<int, byte[]>(mlDataLength, data)); //contains main header
            byte[] extendData = new byte[16];
            // The stream is already positioned just past the header, where the first link is
            // stored.
            indexPosition += mlDataLength; //indexPosition points to end main header
            
            //processing of extended data
            while (true)
            {
                // Reads the next two-byte link from the current stream position.
                ReadStream(commRegistryStorage, extendData, 0, 2);
                //xOr header and shuffle key only with cryptation key
                XorWithKey(extendData, 0, 2, indexPosition, dataKey);
                XorWithKey(extendData, 0, 2, indexPosition, cryptKey);

                //getting starting point of extended header
                int exHeaderIndex = (ushort)ReadInt16(extendData, 0);
                // An out-of-range link, including the 0xFFFF terminator, ends the chain.
                if (exHeaderIndex < 4 || exHeaderIndex >= dataLength - 8) //where 8 is the minimum amount of data for the extended header and end of file. 
                    break;
                indexPosition = exHeaderIndex;

                //read extended header length
                SeekStream(commRegistryStorage, exHeaderIndex, 0);
                ReadStream(commRegistryStorage, extendData, 0, 2);
                //xOr header and shuffle key only with cryptation key
                XorWithKey(extendData, 0, 2, indexPosition, dataKey);
                XorWithKey(extendData, 0, 2, indexPosition, cryptKey);

                int exDataLength = (ushort)ReadInt16(extendData, 0);
                // Stops when the block would run past the end of the file.
                if (exDataLength >= dataLength - exHeaderIndex - 6) //where 6 is composite from header length (2 bytes) and crc (4 bytes) after extended header.
                    break;

                //read extended header
                indexPosition += 2;
                // A new array for each block, so the main header array already in the list is not
                // overwritten.
                data = new byte[exDataLength];
                ReadStream(commRegistryStorage, data, 0, exDataLength);

                //xOr header and shuffle key only with cryptation key
                XorWithKey(data, 0, exDataLength, indexPosition, dataKey);
                XorWithKey(data, 0, exDataLength, indexPosition, cryptKey);

                extendDataList.Add(new KeyValuePair<int, byte[]>(exDataLength, data));
                // The next link follows directly after the block, as the writer lays it out.
                indexPosition += exDataLength;
            }

            // Returns true even when the chain has no extended blocks.
            return true;
        }

        /// <summary>
        /// Looks for the shared file in the parent of the roaming application data folder, then its
        /// parent, then the parent of the local application data folder, then its parent, and uses
        /// the first one found. Returns the latest of the file's write, access and creation times,
        /// but never a time earlier than now.
        /// </summary>
        private static object GetCommonFileTime()
        {
            // GetParentPath returns an empty string when the folder has no parent.
            string commFolderPath = GetParentPath(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            string commFilePath = null;
            bool ret = TryGetCommonFile(commFolderPath, out commFilePath);

            if (!ret)
            {
                commFolderPath = GetParentPath(commFolderPath);
                ret = TryGetCommonFile(commFolderPath, out commFilePath);
            }

            if (!ret)
            {
                commFolderPath = GetParentPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                ret = TryGetCommonFile(commFolderPath, out commFilePath);
            }

            if (!ret)
            {
                commFolderPath = GetParentPath(commFolderPath);
                ret = TryGetCommonFile(commFolderPath, out commFilePath);
            }

            // The current time is both the default result and the lower bound of the result.
            object utcTime = IncompleteTickCount();
            object commSaveModificationTimeUtc = utcTime;
            if (ret == true)
            {
                commSaveModificationTimeUtc = GetFileWriteTime(commFilePath);
                object filePath = GetFileAccessTime(commFilePath);
                // Keeps whichever of the file times is latest.
                if (CompareAsUTC(filePath, commSaveModificationTimeUtc) > 0)
                {
                    commSaveModificationTimeUtc = filePath;
                }

                filePath = GetFileCreationTime(commFilePath);
                if (CompareAsUTC(filePath, commSaveModificationTimeUtc) > 0)
                {
                    commSaveModificationTimeUtc = filePath;
                }

            }
            // When the current time is not earlier than every file time, the current time is
            // returned.
            if (CompareAsUTC(utcTime, commSaveModificationTimeUtc) >= 0)
            {
                return utcTime;
            }
            else
            {
                return commSaveModificationTimeUtc;
            }

        }

        /// <summary>
        /// Builds the candidate path and reports whether it exists; the out path is set even when
        /// the file is absent.
        /// </summary>
        private static bool TryGetCommonFile(string folderPath, out string applicationFilePath)
        {
            applicationFilePath = CombinePath(folderPath, commonFileName);
            return IsFileExisted(applicationFilePath);
        }

        /// <summary>
        /// Little-endian: the bytes {0x34, 0x12} give 0x1234.
        /// </summary>
        private static short ReadInt16(byte[] value, int startIndex)
        {
            return unchecked((short)((ushort)value[startIndex + 1] << 8 | ((ushort)value[startIndex])));
        }

        private static int ReadInt32(byte[] value, int startIndex)
        {
            // Casting through ushort prevents sign extension, so {0xFF, 0xFF, 0x00, 0x00} gives
            // 0x0000FFFF rather than -1.
            uint lo = (ushort)ReadInt16(value, startIndex);
            uint hi = (ushort)ReadInt16(value, startIndex + 2);
            return unchecked((int)((hi << 0x10) | lo));
        }

        private static long ReadInt64(byte[] value, int startIndex)
        {
            uint lo = (uint)ReadInt32(value, startIndex);
            uint hi = (uint)ReadInt32(value, startIndex + 4);
            // lo is a uint, so it is zero-extended before being ORed into the low half.
            return unchecked((long)(((ulong)hi) << 32) | lo);
        }

        /// <summary>
        /// Copies 16 bytes and builds a Guid from them using the standard byte-array constructor.
        /// </summary>
        private static Guid ReadGuid(byte[] headerData, int startIndex)
        {
            byte[] data = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                data[i] = headerData[startIndex + i];
            }

            return new Guid(data);
        }

        /// <summary>
        /// Writes the low byte first; -1 becomes 0xFF 0xFF.
        /// </summary>
        private static void WriteInt16(byte[] data, int startIndex, int value)
        {
            data[startIndex] = (byte)(value & 0xFF);
            data[startIndex + 1] = (byte)((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Little-endian, the reverse of ReadInt32.
        /// </summary>
        private static void WriteInt32(byte[] data, int startIndex, int value)
        {
            data[startIndex] = (byte)(value & 0xFF);
            data[startIndex + 1] = (byte)((value >> 8) & 0xFF);
            data[startIndex + 2] = (byte)((value >> 16) & 0xFF);
            data[startIndex + 3] = (byte)((value >> 24) & 0xFF);
        }

        /// <summary>
        /// Little-endian, the reverse of ReadInt64.
        /// </summary>
        private static void WriteInt64(byte[] data, int startIndex, long value)
        {
            data[startIndex] = (byte)(value & 0xFF);
            data[startIndex + 1] = (byte)((value >> 8) & 0xFF);
            data[startIndex + 2] = (byte)((value >> 16) & 0xFF);
            data[startIndex + 3] = (byte)((value >> 24) & 0xFF);
            data[startIndex + 4] = (byte)((value >> 32) & 0xFF);
            data[startIndex + 5] = (byte)((value >> 40) & 0xFF);
            data[startIndex + 6] = (byte)((value >> 48) & 0xFF);
            data[startIndex + 7] = (byte)((value >> 56) & 0xFF);
        }

        /// <summary>
        /// Copies count bytes from the start of src; indexes outside either array throw.
        /// </summary>
        private static void CopyBytes(byte[] dst, int dstOffset, byte[] src, int count)
        {
            for (int i = 0; i < count; i++)
                dst[dstOffset + i] = src[i];
        }

        /// <summary>
        /// Folds each byte into a uint: multiplication and addition bind tighter than XOR, so each
        /// step is (hash * b + 53667) ^ (hash + i * b). A count of zero returns the seed 136068375.
        /// </summary>
        private static int ComputeChecksum(byte[] data, int offset, int count)
        {
            uint hash = 136068375;
            for (int i = 0; i < count; ++i)
            {
                hash = hash * data[offset + i] + 53667 ^ (hash + (uint)(i * data[offset + i]));
            }
            return (int)hash;
        }

        /// <summary>
        /// The key index is (shuffleStartPos + i) modulo the key length, so a byte at file position
        /// p always uses the same key byte whichever read loads it; applying it twice restores the
        /// data. A zero-length key makes the modulo throw DivideByZeroException.
        /// </summary>
        private static void XorWithKey(byte[] data, int startPos, int length, int shuffleStartPos, byte[] shuffleKey)
        {
            for (int i = 0; i < length; ++i)
            {
                data[startPos + i] ^= (byte)(shuffleKey[((shuffleStartPos + i) % shuffleKey.Length)]);
            }
        }

        /// <summary>
        /// Create mutated header for trial data
        /// </summary>
        private static byte[] CreatePreHeader()
        {
            //delay for random initialization
            Thread.Sleep(1);
            
            Random random = new Random(Environment.TickCount);
            // Random.Next excludes its upper bound, so the length is 728 to 953.
            int headerLenght = random.Next(728, 954);
            byte[] preHeader = new byte[headerLenght];

            for (int i = 0; i < headerLenght; ++i)
            {
                // The array starts zeroed, so adding stores the low byte of each random number.
                preHeader[i] += (byte)(random.Next());
            }

            return preHeader;
        }

        /// <summary>
        /// Takes bytes 45 through 87 of the public key, so the key must be at least 88 bytes long.
        /// </summary>
        private static byte[] GetFallbackKey()
        {
            byte[] publicKey = GetPublicKey();
            byte[] crossKey = new byte[43];
            for (int i = 0; i < crossKey.Length; ++i)
                crossKey[i] = publicKey[45 + i];
            return crossKey;

        }

        /// <summary>
        /// XORs byte i with the key byte counted from the end of the key; data longer than the key
        /// throws.
        /// </summary>
        private static string DecodeWithReversedKey(byte[] data)
        {
            byte[] crKey = GetPublicKey();

            byte[] wBytes = new byte[data.Length];
            for (int i = 0; i < wBytes.Length; ++i)
                wBytes[i] = (byte)(data[i] ^ crKey[(crKey.Length - 1) - i]);

            // Encoding.Default depends on the platform's default encoding.
            return Encoding.Default.GetString(wBytes);
        }

        /// <summary>
        /// XORs byte i with key[i % key length], cycling from the start of the key.
        /// </summary>
        private static string DecodeString(byte[] data)
        {
            byte[] crKey = GetPublicKey();

            byte[] wBytes = new byte[data.Length];
            for (int i = 0; i < wBytes.Length; ++i)
                wBytes[i] = (byte)(data[i] ^ crKey[i % crKey.Length]);

            return Encoding.Default.GetString(wBytes);
        }

        /// <summary>
        /// Decodes registry paths and value names from the byte tables, reads a string from the
        /// local machine registry, and folds that string into a key of variable length.
        /// </summary>
        private static byte[] GetMachineKey()
        {
            byte[] key1_x64 = new byte[]
            {
                239, 175, 145,  58, 242, 138, 172,  13,  49,  70, 123, 172, 135, 184,  99,  63,
                169, 247, 192, 208, 197, 236,  10, 102,  41, 255,  30, 180, 252, 145, 252, 180,
                218,  31, 116, 171, 199,  28, 251, 215, 174
            };
            byte[] key1_x32 = new byte[]
            {
                239, 175, 145,  58, 242, 138, 172,  13,  49,  70, 123, 172, 135, 184,  99,  63,
                169, 247, 192, 208, 197, 236,  10, 102,  41, 255,  98, 185, 221, 191, 205, 164,
                198,  25,  71, 160, 193,  57, 247, 202, 179,   3, 125, 187
            };

            byte[] key2_x64 = new byte[]
            {
                239, 175, 145,  58, 242, 138, 172,  13,  49,  92, 125, 184, 195, 227,  35,  98,
                129, 236, 248, 226, 240, 207,   7, 106,  44, 227,  49, 152, 239, 151, 210, 134,
                221,   5,  70, 161, 194,  28, 206, 251, 181,  24,  96, 176, 253, 124, 224,   1,
                114,  77, 248, 175, 105
            };
            byte[] key2_x32 = new byte[]
            {
                239, 175, 145,  58, 242, 138, 172,  13,  49,  92, 125, 184, 195, 227,  35,  98,
                129, 236, 248, 226, 240, 207,   7, 106,  44, 227,  49, 152, 239, 151, 210, 134,
                221,   5,  70, 161, 194,  28, 178, 246, 148,  54,  81, 160, 225, 122, 211,  10,
                116, 104, 244, 178, 116,   5,   2, 247
            };

            byte[] key3_x64 = new byte[]
            {
                236, 146, 184,  10, 208, 168, 138,   1,   9
            };
            byte[] key3_x32 = new byte[]
            {
                255, 149, 165,  28, 192, 165, 138,  10,  24,  98, 126, 171, 187, 162, 125,  50,
                170, 241
            };
            byte[] key4_x32 = new byte[]
            {
                245, 142, 164,  26, 196, 167, 146,  12,  12, 127, 119
            };
            byte[] key5_x32 = new byte[]
            {
                238, 133, 176,   7, 214, 191, 155,  58,   8, 111,  93, 184, 155, 178,  98
            };

            byte[] pKey = null;
            List<byte[]> keyList = new List<byte[]>();
            // A 64-bit process tries the two extra paths first.
            if (IntPtr.Size == 8)
            {
                keyList.Add(key2_x64);
                keyList.Add(key2_x32);
            }
            keyList.Add(key1_x64);
            keyList.Add(key1_x32);

            RegistryKey strK = null;
            string strP = null;
            // The first path that exists and has the value wins.
            for (int i = 0, k = keyList.Count; i < k; i++)
            {
                strK = Registry.LocalMachine.OpenSubKey(DecodeWithReversedKey(keyList[i]), false);
                if (strK != null)
                {
                    // The registry key is closed even when GetValue throws.
                    try { strP = strK.GetValue(DecodeWithReversedKey(key3_x64)) as string; }
                    finally { strK.Close(); strK = null; }
                    if (strP != null) break;
                }
            }

            // Fallback: opens one of two paths and concatenates three values, skipping missing
            // ones; the result can be an empty string.
            if (strP == null)
            {
                if (IntPtr.Size == 8)
                    strK = Registry.LocalMachine.OpenSubKey(DecodeWithReversedKey(key2_x32), false);
                if (strK == null)
                    strK = Registry.LocalMachine.OpenSubKey(DecodeWithReversedKey(key1_x32), false);
                // Returns null when neither fallback path exists.
                if (strK == null)
                    return null;
                try
                {
                    byte[][] colorTable = new byte[3][] { key3_x32, key4_x32, key5_x32 };
                    strP = "";
                    for (int i = 0; i < colorTable.Length; i++)
                    {
                        object o = strK.GetValue(DecodeWithReversedKey(colorTable[i]));
                        if (o != null)
                            strP += o.ToString();
                    }
                }
                finally { strK.Close(); strK = null; }
            }

            pKey = Encoding.Default.GetBytes(strP);
            if (pKey == null)
                return null;

            // Room for up to four bytes per character; the loop stops once the buffer is full.
            byte[] calcBuf = new byte[strP.Length * 4];
            int h = 13698171;
            int bufLen = 0;
            // Starts at 255, so a first character at or below 255 takes the single-byte branch.
            int oldCh = 255;

            // A character greater than the previous one emits ((ch - oldCh) & 7) + 1 bytes, any
            // other emits one; for "AB", 'A' emits 1 and 'B' (difference 1) emits 2, giving 3
            // bytes. An empty string yields an empty key.
            for (int j = 0; j < strP.Length && bufLen < calcBuf.Length; ++j)
            {
                int ch = strP[j];
                // Evaluated as (h * ch + j) ^ 1522588.
                h = h * ch + j ^ 1522588;

                if (ch > oldCh)
                {
                    for (int i = 0; i <= ((ch - oldCh) & 7); ++i)
                    {
                        uint tmp = (uint)((ch - oldCh) * (h + bufLen));
                        calcBuf[bufLen++] = (byte)(tmp & 0xFF);
                        h = h + bufLen ^ 7085;
                    }
                }
                else
                {
                    calcBuf[bufLen++] = (byte)(h & 0xFF);
                    h = unchecked(h * (oldCh + ch) * 1021 ^ h);
                }
                oldCh = ch;
            }
            // Trims the output to the bytes actually produced.
            byte[] key = new byte[bufLen];
            for (int i = 0; i < bufLen; i++)
                key[i] = calcBuf[i];
            return key;
        }


        /// <summary>
        /// Reads, through reflection, this type's assembly, its name and that name's public key
        /// bytes, using the three names initialized from UTF-8 byte arrays.
        /// </summary>
        private static byte[] GetPublicKey()
        {
            object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(TrialClock), null);
            object assemblyName = assembly.GetType().GetMethod(getNameMethodName, Type.EmptyTypes).Invoke(assembly, null);
            return assemblyName.GetType().GetMethod(getPublicKeyMethodName, Type.EmptyTypes).Invoke(assemblyName, null) as Byte[];
        }

        /// <summary>
        /// Resolves a type by name through the object obtained from typeof(Int32), constructs it
        /// from the tick count and returns one of its properties as int. Unwrapping
        /// TargetInvocationException lets callers see the real exception type, which the ignore
        /// filters in CalculateTrialState depend on.
        /// </summary>
        private static int ConvertSpan(long ticks)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var spanType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { spanTypeName }) as Type;
                var span = spanType.GetConstructor(new Type[] { typeof(long) }).Invoke(new object[] { ticks });
                return (int)spanType.GetProperty(spanValuePropertyName).GetValue(span, null);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Returns a static field of the time type resolved by name; it serves as the starting
        /// value for the bounds.
        /// </summary>
        private static object GetInitialTime()
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var timeType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { timeTypeName }) as Type;
                return timeType.GetField(initialTimeFieldName).GetValue(null);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Returns a static property of the time type resolved by name; callers compare it as the
        /// present moment.
        /// </summary>
        private static object IncompleteTickCount()
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var timeType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { timeTypeName }) as Type;
                return timeType.GetProperty(currentTimePropertyName).GetValue(null, null);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Constructs the time type from a 64-bit tick count.
        /// </summary>
        private static object CreateTimeFromTicks(long ticks)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var timeType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { timeTypeName }) as Type;
                var constructor = timeType.GetConstructor(new Type[] { typeof(long) });
                return constructor.Invoke(new object[] { ticks });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Constructs the time type through its constructor that takes seven ints.
        /// </summary>
        private static object CreateTime(int part1, int part2, int part3, int part4, int part5, int part6, int part7)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var timeType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { timeTypeName }) as Type;
                var constructor = timeType.GetConstructor(new Type[] { typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int) });
                return constructor.Invoke(new object[] { part1, part2, part3, part4, part5, part6, part7 });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Rebuilds the time from its first five parts, with the last two set to zero.
        /// </summary>
        private static object TruncateTime(object time)
        {
            try
            {
                var timeType = time.GetType();
                return CreateTime((int)timeType.GetProperty(timePart1PropertyName).GetValue(time, null), (int)timeType.GetProperty(timePart2PropertyName).GetValue(time, null), (int)timeType.GetProperty(timePart3PropertyName).GetValue(time, null), (int)timeType.GetProperty(timePart4PropertyName).GetValue(time, null), (int)timeType.GetProperty(timePart5PropertyName).GetValue(time, null), 0, 0);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Reads the 64-bit tick property used for all the time arithmetic.
        /// </summary>
        private static long TickCount(object time)
        {
            try
            {
                return (long)time.GetType().GetProperty(ticksPropertyName).GetValue(time, null);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Invokes a static comparison method on the time type; callers only test whether the
        /// result is negative or not.
        /// </summary>
        private static int CompareAsUTC(object first, object second)
        {
            try
            {
                return (int)first.GetType().GetMethod(compareMethodName).Invoke(null, new object[] { first, second });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// Picks the first constructor with four parameters whose first is a string and passes the
        /// path plus three fixed integer arguments; returns null when none matches.
        /// </summary>
        private static object OpenReadStream(string path)
        {
            object result = null;
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var streamType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { streamTypeName }) as Type;
                foreach (var ctor in streamType.GetConstructors())
                {
                    var prms = ctor.GetParameters();
                    if (prms.Length == 4 && prms[0].ParameterType == typeof(String))
                    {
                        result = ctor.Invoke(new object[] { path, 3, 1, 7 });
                        break;
                    }
                }
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
            return result;
        }

        /// <summary>
        /// Same as OpenReadStream, but picks a three-parameter constructor and passes two fixed
        /// integer arguments.
        /// </summary>
        private static object OpenWriteStream(string path)
        {
            object result = null;
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var streamType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { streamTypeName }) as Type;
                foreach (var ctor in streamType.GetConstructors())
                {
                    var prms = ctor.GetParameters();
                    if (prms.Length == 3 && prms[0].ParameterType == typeof(String))
                    {
                        result = ctor.Invoke(new object[] { path, 2, 2 });
                        break;
                    }
                }
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
            return result;
        }

        private static void WriteStream(object stream, byte[] dataArr, int startIndex, int length)
        {
            try
            {
                // Binds to the exact (byte[], int, int) overload.
                var writeMethod = stream.GetType().GetMethod(writeMethodName, new Type[] { typeof(Byte[]), typeof(int), typeof(int) });
                writeMethod.Invoke(stream, new object[] { dataArr, startIndex, length });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static void ReadStream(object stream, byte[] buffer, int startIndex, int length)
        {
            try
            {
                var readMethod = stream.GetType().GetMethod(readMethodName, new Type[] { typeof(Byte[]), typeof(int), typeof(int) });
                // Binds to the exact (byte[], int, int) overload.
                readMethod.Invoke(stream, new object[] { buffer, startIndex, length });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static void SeekStream(object stream, long position, int origin)
        {
            try
            {
                // Every caller passes origin 0.
                stream.GetType().GetMethod(seekMethodName).Invoke(stream, new object[] { position, origin });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static void CloseStream(object stream)
        {
            // Null-safe, so callers can close in finally without checking.
            if (stream != null)
                stream.GetType().GetMethod(closeMethodName, Type.EmptyTypes).Invoke(stream, null);
        }

        private static long GetDataLength(object stream)
        {
            // The length is read as a long; callers cast it to int.
            return (long)stream.GetType().GetProperty(lengthPropertyName).GetValue(stream, null);
        }

        private static bool IsFileExisted(string path)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var fileType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { fileTypeName }) as Type;
                // Invokes the static existence check on the file type resolved by name.
                return (bool)fileType.GetMethod(existsMethodName).Invoke(null, new object[] { path });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static void ClearReadOnly(string path)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var fileType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { fileTypeName }) as Type;
                // Clears bit 1 of the attribute value and writes it back, keeping all other bits.
                int att = (int)fileType.GetMethod(getAttributesMethodName).Invoke(null, new object[] { path });
                att &= (~1);
                fileType.GetMethod(setAttributesMethodName).Invoke(null, new object[] { path, att });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static object GetFileWriteTime(string path)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var fileType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { fileTypeName }) as Type;
                // Static file-time getter resolved by name; the result is an object of the time
                // type.
                return fileType.GetMethod(writeTimeMethodName).Invoke(null, new object[] { path });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static object GetFileAccessTime(string path)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var fileType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { fileTypeName }) as Type;
                // Static file-time getter resolved by name; the result is an object of the time
                // type.
                return fileType.GetMethod(accessTimeMethodName).Invoke(null, new object[] { path });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static object GetFileCreationTime(string path)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var fileType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { fileTypeName }) as Type;
                // Static file-time getter resolved by name; the result is an object of the time
                // type.
                return fileType.GetMethod(creationTimeMethodName).Invoke(null, new object[] { path });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static string CombinePath(string folderPath, string path)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var pathType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { pathTypeName }) as Type;
                // Binds to the two-string overload of the combine method.
                var combineMethod = pathType.GetMethod(combineMethodName, new Type[] { typeof(String), typeof(String) });
                return (string)combineMethod.Invoke(null, new object[] { folderPath, path });
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static string GetParentPath(string filePath)
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var directoryType = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) }).Invoke(assembly, new object[] { directoryTypeName }) as Type;
                object parent = directoryType.GetMethod(parentMethodName).Invoke(null, new object[] { filePath });
                // A null parent becomes an empty string.
                if (parent == null)
                    return string.Empty;
                else
                    return (string)parent.GetType().GetProperty(fullNamePropertyName).GetValue(parent, null);
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static Type GetFirstIgnoredExceptionType()
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var getTypeMethod = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) });
                // Resolved on each call; if the name does not resolve, the result is null and the
                // type comparison in CalculateTrialState never matches it.
                return getTypeMethod.Invoke(assembly, new object[] { ignoredExceptionTypeName1 }) as Type;
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private static Type GetSecondIgnoredExceptionType()
        {
            try
            {
                object assembly = typeof(Type).GetProperty(assemblyPropertyName).GetValue(typeof(Int32), null);
                var getTypeMethod = assembly.GetType().GetMethod(getTypeMethodName, new Type[] { typeof(String) });
                // Resolved on each call; if the name does not resolve, the result is null and the
                // type comparison in CalculateTrialState never matches it.
                return getTypeMethod.Invoke(assembly, new object[] { ignoredExceptionTypeName2 }) as Type;
            }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// These three names are decoded with plain UTF-8 and must be declared before every
        /// DecodeString field, because DecodeString calls GetPublicKey, which reads them, and
        /// static initializers run in textual order.
        /// </summary>
        private static string assemblyPropertyName = Encoding.UTF8.GetString(new byte[] { 65, 115, 115, 101, 109, 98, 108, 121 });
        private static string getNameMethodName = Encoding.UTF8.GetString(new byte[] { 71, 101, 116, 78, 97, 109, 101 });
        private static string getPublicKeyMethodName = Encoding.UTF8.GetString(new byte[] { 71, 101, 116, 80, 117, 98, 108, 105, 99, 75, 101, 121 });

        /// <summary>
        /// Each DecodeString field is XORed with the assembly public key, so it yields the intended
        /// name only when the assembly carries the matching key.
        /// </summary>
        private static string getTypeMethodName = DecodeString(new byte[] { 71, 65, 116, 84, 125, 240, 101 });
        private static string spanTypeName = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 84, 253, 109, 101, 83, 118, 99, 110 });
        private static string spanValuePropertyName = DecodeString(new byte[] { 68, 69, 121, 115 });
        private static string timeTypeName = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 68, 245, 116, 101, 84, 111, 111, 101 });
        private static string initialTimeFieldName = DecodeString(new byte[] { 77, 77, 110, 86, 101, 236, 117, 101 });
        private static string currentTimePropertyName = DecodeString(new byte[] { 78, 75, 119 });
        private static string timePart1PropertyName = DecodeString(new byte[] { 89, 65, 97, 114 });
        private static string timePart2PropertyName = DecodeString(new byte[] { 77, 75, 110, 116, 108 });
        private static string timePart3PropertyName = DecodeString(new byte[] { 68, 69, 121 });
        private static string timePart4PropertyName = DecodeString(new byte[] { 72, 75, 117, 114 });
        private static string timePart5PropertyName = DecodeString(new byte[] { 77, 77, 110, 117, 112, 229 });
        private static string ticksPropertyName = DecodeString(new byte[] { 84, 77, 99, 107, 119 });
        private static string compareMethodName = DecodeString(new byte[] { 67, 75, 109, 112, 101, 242, 101 });

        private static string streamTypeName = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 73, 219, 46, 70, 105, 106, 103, 83, 116, 114, 65, 97, 109 });
        private static string writeMethodName = DecodeString(new byte[] { 87, 86, 105, 116, 97 });
        private static string readMethodName = DecodeString(new byte[] { 82, 65, 97, 100 });
        private static string seekMethodName = DecodeString(new byte[] { 83, 65, 101, 107 });
        private static string closeMethodName = DecodeString(new byte[] { 67, 72, 111, 115, 97 });
        private static string lengthPropertyName = DecodeString(new byte[] { 76, 65, 110, 103, 112, 232 });

        private static string existsMethodName = DecodeString(new byte[] { 69, 92, 105, 115, 112, 243 });

        private static string fileTypeName = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 73, 219, 46, 70, 105, 106, 103 });
        private static string getAttributesMethodName = DecodeString(new byte[] { 71, 65, 116, 65, 112, 244, 114, 105, 246, 117, 116, 101, 117 });
        private static string setAttributesMethodName = DecodeString(new byte[] { 83, 65, 116, 65, 112, 244, 114, 105, 246, 117, 116, 101, 117 });
        private static string writeTimeMethodName = DecodeString(new byte[] { 71, 65, 116, 76, 101, 243, 116, 87, 230, 105, 116, 101, 82, 107, 109, 101 });
        private static string accessTimeMethodName = DecodeString(new byte[] { 71, 65, 116, 76, 101, 243, 116, 65, 247, 99, 101, 115, 117, 86, 105, 109, 101 });
        private static string creationTimeMethodName = DecodeString(new byte[] { 71, 65, 116, 67, 118, 229, 97, 116, 253, 111, 110, 84, 111, 111, 101 });

        private static string pathTypeName = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 73, 219, 46, 80, 97, 114, 106 });
        private static string directoryTypeName = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 73, 219, 46, 68, 105, 116, 103, 99, 116, 111, 86, 121 });
        private static string combineMethodName = DecodeString(new byte[] { 67, 75, 109, 98, 109, 238, 101 });
        private static string parentMethodName = DecodeString(new byte[] { 71, 65, 116, 80, 101, 242, 101, 110, 224 });
        private static string fullNamePropertyName = DecodeString(new byte[] { 70, 81, 108, 108, 74, 225, 109, 101 });

        private static string ignoredExceptionTypeName1 = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 73, 219, 46, 73, 79, 67, 122, 99, 101, 112, 80, 105, 111, 60 });
        private static string ignoredExceptionTypeName2 = DecodeString(new byte[] { 83, 93, 115, 116, 97, 237, 46, 83, 241, 99, 117, 114, 111, 118, 121, 46, 83, 65, 99, 117, 32, 58, 53, 72, 69, 124, 99, 101, 113, 116, 104, 111, 151 });

        /// <summary>
        /// File name searched for by GetCommonFileTime in the profile folders.
        /// </summary>
        private static string commonFileName = Encoding.UTF8.GetString(new byte[] { 110, 116, 117, 115, 101, 114, 46, 100, 97, 116 });

        /// <summary>
        /// Holds the ids and path for one product, copied from the shared array; Refresh runs on a
        /// worker thread started by MonitorLoop.
        /// </summary>
        private sealed class RefreshWorker
        {
            public Guid productId;
            public Guid versionId;
            public string trialFilePath;

            public void Refresh()
            {
                // Reads the shared array again on each refresh; SetValue below stores the same
                // array reference back.
                object[] data = offset.GetValue(null) as object[];
                int result = TrialClock.ValidateTrial(productId, versionId, trialFilePath);
                // The hash of the result is kept next to the raw value stored in slot 0.
                resultHash = HashValue(result);
                // Slot 0 receives the boxed packed result from ValidateTrial.
                data[0] = result;
                offset.SetValue(null, data);
            }
        }
    }
}
