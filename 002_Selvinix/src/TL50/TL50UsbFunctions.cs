/*
 * Controls a device with light segments over a serial port through a GaldeNo client. Each public
 * method blocks on a private async counterpart. Every command group has a cached DTO field with a
 * Valid flag: ReadAsync answers from that cache when it is valid and FullCommunication is off, and
 * otherwise reads the device. WriteAsync sets Valid from whether the device acked. Setters tied to
 * a mode first change the operation mode, skipping the change when the cached mode already
 * matches, and write their data only once that change is acked. Init must run first, since it
 * opens the port and creates the client that every other call uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.GaldeNo.Client;
using Selvinix.IO.GaldeNo.Client.Extensions;
using Selvinix.IO.Ports;

namespace Selvinix.TL50
{

    /// <summary>
    /// Keeps one cached DTO per command group for the life of the instance; these fields are what
    /// cached reads return and what writes send.
    /// </summary>
    public class TL50Usb : IDisposable
    {
        // 20 seconds
        private const double TIMEOUT               = 20000.0;
        /// <summary>
        /// Holds the last mode written or read; ChangeOperationModeAsync compares against it to
        /// skip repeated mode writes.
        /// </summary>
        private readonly OperationModeDto _operationModeCmd = new OperationModeDto();
        private readonly ProcessDataAdvancedDto _advancedModeCmd = new ProcessDataAdvancedDto();
        private readonly ProcessDataRunDto _runModeCmd = new ProcessDataRunDto();
        private readonly LevelModeParametersDto _levelParametersCmd = new LevelModeParametersDto();
        private readonly ProcessDataLevelDto _levelProcessDataCmd = new ProcessDataLevelDto();
        /// <summary>
        /// One parameters DTO per segment, indexed by the 0-based segment number that
        /// SetSimpleParametersAsync checks against MaxNumberOfLightSegments.
        /// </summary>
        private readonly List<SimpleSegmentParametersDto> _simpleParametersCmds = SimpleSegmentParametersDto.CreateDtos();
        private readonly ProcessDataSimpleDto _simpleProcessDataCmd = new ProcessDataSimpleDto();
        private readonly CustomColorDto _customColor1Cmd = CustomColorDto.CreateCustomColor1();
        private readonly CustomColorDto _customColor2Cmd = CustomColorDto.CreateCustomColor2();
        /// <summary>
        /// Shared by SetCustomIntensityAsync and SetCustomFlashRateAsync, so both setters read and
        /// write this same DTO.
        /// </summary>
        private readonly OtherCustomOptionsDto _otherCustomOptionsCmd = new OtherCustomOptionsDto();
        /// <summary>
        /// Replaced on each Init by OpenComPort; _client is built over it.
        /// </summary>
        private SelvinixSerialPort _comPort;
        /// <summary>
        /// Null until Init runs; every read, write and reset goes through it.
        /// </summary>
        private IGaldeNoClient _client;

        // This just sets up the actual comms stuff.
        public void Init(string serialPortName)
        {
            // Blocks until the port is open and the client exists; a failure in either step comes
            // out of Wait as an AggregateException.
            InitAsync(serialPortName).Wait();
        }

        #region Advanced Settings

        /// <summary>
        /// Only the chosen segment gets a SegmentSettings, with null parameters passed through
        /// unchanged. Returns false if either the mode change or the data write is nacked.
        /// </summary>
        public bool SetSegment(int segmentNumber = 0, SegmentAnimation? animation = null,
                                Color? color1 = null, Intensity? intensity1 = null,
                                Speed? speed = null, FlashPattern? pattern = null,
                                Color? color2 = null, Intensity? intensity2 = null,
                                RotationalDirection? direction = null)
        {
            var t = SetSegmentAsync(segmentNumber, animation, color1, intensity1,
                                speed, pattern, color2, intensity2, direction);
            t.Wait();

            return WasResponseAck(t.Result);
        }

        /// <summary>
        /// Switches to AdvancedSegment mode before writing all segments.
        /// </summary>
        public bool SetSegments(AllSegmentSettings settings)
        {
            var t = SetSegmentsAsync(settings);
            t.Wait();

            return WasResponseAck(t.Result);
        }

        public AllSegmentSettings GetSegments()
        {

            // Refreshes _advancedModeCmd from the device only when its cache is invalid or
            // FullCommunication is on.
            GetSegmentsAsync().Wait();

            // Converts the cached field, not the read's result, which is why the read is only
            // waited on.
            return _advancedModeCmd.NonDtoForm();
        }

        #endregion

        #region Run Mode Settings

        /// <summary>
        /// Switches to Run mode first; false if either the mode change or the write is nacked.
        /// </summary>
        public bool SetRunSettings(RunSettings settings)
        {
            var t = SetRunAsync(settings);
            t.Wait();

            return WasResponseAck(t.Result);
        }
        #endregion

        #region Level Settings
        /// <summary>
        /// Switches to Level mode before writing the parameters.
        /// </summary>
        public bool SetLevelSettings(LevelSettings settings)
        {
            var t = SetLevelParametersAsync( settings);
            t.Wait();

            return WasResponseAck(t.Result);
        }

        /// <summary>
        /// Writes level process data without any mode change.
        /// </summary>
        public bool SetLevelState(LevelState state)
        {
            var t = SetLevelProcessDataAsync(state);
            t.Wait();

            return WasResponseAck(t.Result);
        }
        #endregion

        #region Simple Segment Settings
        /// <summary>
        /// Switches to SimpleSegment mode and writes only that segment's own parameter DTO.
        /// </summary>
        public bool SetSegmentsSimpleSettings(int segmentNumber, SimpleIndicationSettings newSettings)
        {
            var t = SetSimpleParametersAsync(segmentNumber, newSettings);
            t.Wait();

            return WasResponseAck(t.Result);
        }

        /// <summary>
        /// Writes simple process data without any mode change.
        /// </summary>
        public bool SetSegmentsSimpleState(AllSimpleStates states)
        {
            var t = SetSimpleProcessDataAsync(states);
            t.Wait();

            return WasResponseAck(t.Result);
        }
        #endregion

        #region Custom Color and Other

        public bool SetCustomColor1(CustomColor newColor)
        {
            var t = SetCustomColorAsync(1, newColor);
            t.Wait();

            return WasResponseAck(t.Result);
        }
        public bool SetCustomColor2(CustomColor newColor)
        {
            var t = SetCustomColorAsync(2, newColor);
            t.Wait();

            return WasResponseAck(t.Result);
        }
        /// <summary>
        /// Accepts 0 to 100 inclusive; 101 throws IndexOutOfRangeException inside the task, which
        /// Wait rethrows wrapped in an AggregateException.
        /// </summary>
        public bool SetCustomIntensity(int newIntensityPercent)
        {
            var t = SetCustomIntensityAsync(newIntensityPercent);
            t.Wait();

            return WasResponseAck(t.Result);
        }
        /// <summary>
        /// Accepts 5 to 200 inclusive; for example, 50 is stored as the byte 50, while 4 or 201
        /// throw before anything is sent.
        /// </summary>
        public bool SetCustomFlashRate(int dHz)
        {
            var t = SetCustomFlashRateAsync(dHz);
            t.Wait();

            return WasResponseAck(t.Result);
        }
        #endregion

        #region Other
        /// <summary>
        /// When true, every read goes to the device and every mode change is written, bypassing all
        /// cache checks.
        /// </summary>
        public bool FullCommunication { get; set; }
        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // I don't have any unmanaged resources, 
        // but I included this just in case.
        protected virtual void Dispose(bool includeManaged)
        {
            // The client is disposed before the port it was created over.
            if (includeManaged)
            {
                _client?.Dispose();
                _comPort?.Close().ConfigureAwait(false);
                _comPort?.Dispose();
            }
        }

        /// <summary>
        /// Dispose(false) does nothing here, since all cleanup sits under includeManaged.
        /// </summary>
        ~TL50Usb()
        {
            Dispose(false);
        }

        #endregion

        #region RStF
        // Resets all device settings to their factory default values.
        public bool ResetToFactoryDefaults()
        {
            // Sends the command code with no data and blocks for the reply; every cached command
            // is then marked invalid, so the next read goes back to the device.
            var t = _client.Exec(58);
            t.Wait();
            // Invalidation runs before the ack is checked, so the caches are dropped even if the
            // reset is nacked; Concat appends each per-segment simple parameters DTO to the fixed
            // list.
            foreach (var cmd in new GaldeNoDto[] { _operationModeCmd, _advancedModeCmd, _runModeCmd, _levelParametersCmd, _levelProcessDataCmd,
                _simpleProcessDataCmd, _customColor1Cmd, _customColor2Cmd, _otherCustomOptionsCmd }.Concat(_simpleParametersCmds))
            {
                cmd.Valid = false;
            }

            return WasResponseAck(t.Result);
        }

        #endregion

        #region Private Async Functions

        // How we set up hardware and software.
        private async Task OpenComPort(string serialPortName)
        {
            // Any earlier port is closed and disposed before its field is replaced, so calling
            // Init twice does not leave two open ports.
            if (_comPort != null)
            {
                await _comPort.Close().ConfigureAwait(false);
                _comPort.Dispose();
            }

            // Fixed line settings: 19200 baud, no parity, one stop bit, eight data bits.
            _comPort = new SelvinixSerialPort(serialPortName, BaudRate.Baud19200,
                Parity.None, StopBits.One, DataBits.Eight);

            await _comPort.Open().ConfigureAwait(false);
        }

        // Called in the second part of Init
        // Creates the actual GaldeNo module from the SerialPort,
        // and from there, is used to send commands to our DTO objects.
        private void CreateGaldeNoClient()
        {
            // A client left from an earlier Init is disposed before it is replaced.
            _client?.Dispose();
            var logger = NullLogger.Instance;           // Selvinix.IO.GaldeNo.Client requires this
            _client = GaldeNoClient.Create(_comPort, logger);
            // Each response is waited on for up to TIMEOUT milliseconds.
            _client.Timeout = TimeSpan.FromMilliseconds(TIMEOUT);
        }

        private async Task InitAsync(string serialPortName)
        {
            // The port must be open first, because CreateGaldeNoClient builds the client from
            // _comPort.
            await OpenComPort(serialPortName).ConfigureAwait(false);
            // Client creation runs as its own task and is awaited, so InitAsync completes only
            // after _client and its Timeout are set.
            var t = new Task(CreateGaldeNoClient);
            t.Start();

            await t.ConfigureAwait(false);
        }

        // Reads a command and updates the current DTO object
        // if needed.
        private async Task<IGaldeNoResult<T>> ReadAsync<T>(T settings)
            where T : GaldeNoDto
        {
            // A valid cache skips the device: the cached DTO itself is wrapped as the result, so
            // no command is sent.
            if(settings.Valid && !FullCommunication)
            {
                // The dummy result implements only Result and RoundTripTime; its packet properties
                // throw.
                return await DummyGaldeNoResponse.DummyUtilities.CreateDummyResultTask<T>(settings).ConfigureAwait(false);
            }
            
            var result = await _client.Read<T>(settings.ReadCommandCode)
                                            .ConfigureAwait(false);

            // The device's values are copied into the cached field, so callers that ignore the
            // returned result still see them.
            settings.CopyFrom(result.Result);
            settings.Valid = true;

            return result;
        }

        // Writes a command to the device.
        private async Task<IGaldeNoResponse> WriteAsync(GaldeNoDto cmd)
        {
            var response = await _client.Write(cmd.WriteCommandCode, cmd)
                                            .ConfigureAwait(false);

            // A nack marks the DTO invalid, so the next ReadAsync fetches the device's real values
            // instead of trusting the cache.
            cmd.Valid = WasResponseAck(response);

            return response;
        }

        // Used by several functions
        // as an ack/nack evaluator.
        private static bool WasResponseAck(IGaldeNoResponse response)
        {
            // Only the first data byte is checked, and Data must hold at least one byte. A dummy
            // ack carries the ack code there, so cached shortcuts count as success.
            return response.Data.ToArray()[0] == GaldeNoConstants.SerialAck;
        }
        #endregion



        #region Helper "As" functions
        // These call other functions after
        // Setting the operation mode
        private async Task<IGaldeNoResponse> ChangeOperationModeAsync(Mode newMode)
        {
            // Example: if the cache is valid with Mode already Run and FullCommunication is off, a
            // request for Run returns a dummy ack without touching the device; any other case
            // writes.
            if(_operationModeCmd.Valid 
                && _operationModeCmd.Mode == newMode
                && !FullCommunication)
            {
                return await DummyGaldeNoResponse.DummyUtilities.CreateDummyAckTask().ConfigureAwait(false);
            }

            // The mode is set before the write; if the write is nacked, WriteAsync clears Valid,
            // so the next call writes the mode again.
            _operationModeCmd.Mode = newMode;

            return await WriteAsync(_operationModeCmd).ConfigureAwait(false);
        }

        // These private async functions take the settings we created
        // from the public functions and allows for read/writing.
        // 
        // The general pattern (basically in all of the below):
        // Read the command DTO, and update it with the new values.
        // We do this with mode first, and then the command after
        // checking for acks in the mode changed.
        private async Task<IGaldeNoResponse> SetSegmentAsync(int segmentNumber, SegmentAnimation? a, Color? c1, Intensity? i1, Speed? s, FlashPattern? p, Color? c2, Intensity? i2, RotationalDirection? d)
        {
            // Valid range is 0 to MaxNumberOfLightSegments minus one; for example, -1 throws
            // before anything is read or sent.
            if(segmentNumber < 0 || segmentNumber >= AllSegmentSettings.MaxNumberOfLightSegments)
            {
                throw new IndexOutOfRangeException("Please use a 0-based segment number, 0 through 9.");
            }

            // Only the chosen index is filled. The other entries stay as a new AllSegmentSettings
            // leaves them, and Update decides how they merge into the cache.
            var s1 = new AllSegmentSettings();

            s1.LightSegments[segmentNumber] = new SegmentSettings
            {
                Animation = a,
                Color1 = c1,
                Intensity1 = i1,
                Speed = s,
                Pattern = p,
                Color2 = c2,
                Intensity2 = i2,
                Direction = d
            };

            return await SetSegmentsAsync(s1).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetSegmentsAsync(AllSegmentSettings settings)
        {
            // The read and the mode change are both started before either is awaited.
            var readTask = this.ReadAsync(_advancedModeCmd);
            var modeTask = ChangeOperationModeAsync(Mode.AdvancedSegment);

            await readTask.ConfigureAwait(false);
            // Update runs only after the read has finished, so it overlays the new settings onto
            // the state just read or cached.
            _advancedModeCmd.Update(settings);

            // The data is written only once the mode change is acked; a nacked mode returns early.
            var response = await modeTask.ConfigureAwait(false);

            if (!WasResponseAck(response))
            {
                return response;
            }

            return await WriteAsync(_advancedModeCmd).ConfigureAwait(false);
        }
        private async Task<IGaldeNoResult<ProcessDataAdvancedDto>> GetSegmentsAsync()
        {
            // Refreshes the cache; GetSegments uses the field, not this result.
            return await this.ReadAsync(_advancedModeCmd).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetRunAsync(RunSettings settings)
        {            
            var readTask = this.ReadAsync(_runModeCmd);
            // Same sequence as SetSegmentsAsync, with Run mode.
            var modeTask = ChangeOperationModeAsync(Mode.Run);

            await readTask.ConfigureAwait(false);
            _runModeCmd.Update(settings);

            var response = await modeTask.ConfigureAwait(false);

            if (!WasResponseAck(response))
            {
                return response;
            }

            return await WriteAsync(_runModeCmd).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetLevelParametersAsync(LevelSettings settings)
        {
            var readTask = this.ReadAsync(_levelParametersCmd);
            // Same sequence as SetSegmentsAsync, with Level mode.
            var modeTask = ChangeOperationModeAsync(Mode.Level);

            await readTask.ConfigureAwait(false);
            _levelParametersCmd.Update(settings);

            var response = await modeTask.ConfigureAwait(false);

            if (!WasResponseAck(response))
            {
                return response;
            }

            return await WriteAsync(_levelParametersCmd).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetLevelProcessDataAsync(LevelState state)
        {
            // Process data needs no mode change: read or use the cache, update, then write.
            await this.ReadAsync(_levelProcessDataCmd).ConfigureAwait(false);
            _levelProcessDataCmd.Update(state);

            return await WriteAsync(_levelProcessDataCmd).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetSimpleParametersAsync(int segmentNumber, SimpleIndicationSettings newSettings)
        {
            if (segmentNumber < 0 || segmentNumber >= AllSegmentSettings.MaxNumberOfLightSegments)
            {
                throw new IndexOutOfRangeException("Please use a 0-based segment number, 0 through 9.");
            }

            // Each segment has its own DTO, so only this segment's cache is read and written.
            var settingsToUpdate = _simpleParametersCmds[segmentNumber];
            var readTask = this.ReadAsync(settingsToUpdate);
            var modeTask = ChangeOperationModeAsync(Mode.SimpleSegment);

            await readTask.ConfigureAwait(false);
            settingsToUpdate.Update(newSettings);

            var response = await modeTask.ConfigureAwait(false);

            if (!WasResponseAck(response))
            {
                return response;
            }

            return await WriteAsync(settingsToUpdate).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetSimpleProcessDataAsync(AllSimpleStates state)
        {
            await this.ReadAsync(_simpleProcessDataCmd).ConfigureAwait(false);
            _simpleProcessDataCmd.Update(state);

            return await WriteAsync(_simpleProcessDataCmd).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetCustomColorAsync(int customColorNum, CustomColor settings)
        {
            // Any number other than 1 or 2 throws; 2 selects the second custom color DTO and 1 the
            // first.
            if(customColorNum != 1 && customColorNum != 2)
            {
                throw new IndexOutOfRangeException("Please use 1 or 2 as the custom color number.");
            }

            var cc = customColorNum == 2 ? _customColor2Cmd : _customColor1Cmd;

            await this.ReadAsync(cc).ConfigureAwait(false);
            cc.Update(settings);

            return await WriteAsync(cc).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetCustomIntensityAsync(int percent)
        {
            if (percent < 0 || percent > 100)
            {
                throw new IndexOutOfRangeException("Please use a value between 0 and 100.");
            }

            await this.ReadAsync(_otherCustomOptionsCmd).ConfigureAwait(false);
            // The range check above keeps the cast to byte lossless.
            _otherCustomOptionsCmd.CustomIntensity = (byte)percent;

            return await WriteAsync(_otherCustomOptionsCmd).ConfigureAwait(false);
        }

        private async Task<IGaldeNoResponse> SetCustomFlashRateAsync(int dHz)
        {
            if (dHz < 5 || dHz > 200)
            {
                throw new IndexOutOfRangeException("Please use a value between 5 and 200.");
            }

            await this.ReadAsync(_otherCustomOptionsCmd).ConfigureAwait(false);
            _otherCustomOptionsCmd.CustomFlashRate_dHz = (byte)dHz;

            return await WriteAsync(_otherCustomOptionsCmd).ConfigureAwait(false);
        }
        #endregion
    }

    /// <summary>
    /// Fills an array with new instances instead of default values. Length 0 gives an empty array,
    /// and a negative length makes the allocation throw OverflowException.
    /// </summary>
    internal static class Utilities
    {
        internal static T[] InitializeArray<T>(int length) where T : new()
        {
            var items = new T[length];
            for (int i = 0; i < length; i++)
            {
                items[i] = new T();
            }

            return items;
        }
    }
}
