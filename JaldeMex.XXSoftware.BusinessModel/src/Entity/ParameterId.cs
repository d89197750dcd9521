namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// List of parameters unique id
    /// </summary>
    public class ParameterId
    {
        /// <summary>
        /// Sensor mode id
        /// </summary>
        public const int SensorMode = 67;

        /// <summary>
        /// Sensor Mode 2 Id
        /// </summary>
        public const int SensorMode2 = 141;

        /// <summary>
        /// Near limit offset
        /// </summary>
        public const int NearLimitOffset = 89;

        /// <summary>
        /// Far limit offset
        /// </summary>
        public const int FarLimitOffset = 91;

        /// <summary>
        /// Deadband id
        /// </summary>
        public const int Deadband = 77;

        /// <summary>
        /// Range id
        /// </summary>
        public const int Range = 79;

        /// <summary>
        /// Near reflector Window id
        /// </summary>
        public const int NearReflectorWindow = 95;

        /// <summary>
        /// Far reflector Window id
        /// </summary>
        public const int FarReflectorWindow = 97;

        /// <summary>
        /// Teach disabled id
        /// </summary>
        public const int TeachDisabled = 114;

        /// <summary>
        /// Teach time out id
        /// </summary>
        public const int TeachTimeOut = 115;

        /// <summary>
        /// Cycle time detection id
        /// </summary>
        public const int CycleDetectionTime = 68;

        /// <summary>
        /// Type of output 1
        /// </summary>
        public const int TypeOfOutput1 = 66;

        /// <summary>
        /// Type of output 2
        /// </summary>
        public const int TypeOfOutput2 = 140;

        /// <summary>
        /// Pulse Length 1
        /// </summary>
        public const int PulseLength = 106;

        /// <summary>
        /// Pulse Length 2
        /// </summary>
        public const int PulseLength2 = 153;

        /// <summary>
        /// Average output 1
        /// </summary>
        public const int AverageO1 = 99;

        /// <summary>
        /// Average output 2
        /// </summary>
        public const int AverageO2 = 146;

        /// <summary>
        /// Delay ON 1
        /// </summary>
        public const int DelaysOn = 108;

        /// <summary>
        /// Delay ON 2
        /// </summary>
        public const int DelaysOn2 = 155;

        /// <summary>
        /// Delay OFF 1
        /// </summary>
        public const int DelaysOff = 110;

        /// <summary>
        /// Delay OFF 2
        /// </summary>
        public const int DelaysOff2 = 157;

        /// <summary>
        /// Detection gain id
        /// </summary>
        public const int DetectionGain = 121;

        /// <summary>
        /// Hysteresis near id
        /// </summary>
        public const int HysteresisNear = 85;

        /// <summary>
        /// Hysteresis far id
        /// </summary>
        public const int HysteresisFar = 87;

        /// <summary>
        /// Hysteresis near 2nd Output id
        /// </summary>
        public const int HysteresisNear2 = 142;

        /// <summary>
        /// Hysteresis far 2nd Output id
        /// </summary>
        public const int HysteresisFar2 = 144;

        /// <summary>
        /// Multiplexer sensor address id
        /// </summary>
        public const int MultiplexerSensorAddress = 112;

        /// <summary>
        /// Multiplexer interconnected sensor id
        /// </summary>
        public const int MultiplexerInterconnectedSensor = 113;

        /// <summary>
        /// Change on id
        /// </summary>
        public const int ChangeOn = 99;

        /// <summary>
        /// Change on on 2nd Output id
        /// </summary>
        public const int ChangeOn2 = 146;

        /// <summary>
        /// Change off id
        /// </summary>
        public const int ChangeOff = 101;

        /// <summary>
        /// Change off on 2nd Output id
        /// </summary>
        public const int ChangeOff2 = 148;

        /// <summary>
        /// Foreground limit id
        /// </summary>
        public const int ForegroundLimit = 81;

        /// <summary>
        /// Background limit id
        /// </summary>
        public const int BackgroundLimit = 83;

        /// <summary>
        /// Teach near
        /// </summary>
        public const int Near = 62;

        /// <summary>
        /// Teach far
        /// </summary>
        public const int Far = 64;

        /// <summary>
        /// Teach near on 2nd Output
        /// </summary>
        public const int Near2 = 136;

        /// <summary>
        /// Teach far on 2nd Output
        /// </summary>
        public const int Far2 = 138;

        /// <summary>
        /// Echoloss limit id
        /// </summary>
        public const int EcholossLimit = 103;

        /// <summary>
        /// Echo loss state id
        /// </summary>
        public const int EcholossState = 105;

        /// <summary>
        /// Echoloss limit 2nd Output id
        /// </summary>
        public const int EcholossLimit2 = 150;

        /// <summary>
        /// Echo loss state 2nd Output id
        /// </summary>
        public const int EcholossState2 = 152;

        /// <summary>
        /// Reflector
        /// </summary>
        public const int Reflector = 9999;

        /// <summary>
        /// Teach Burst Frequency
        /// </summary>
        public const int BurstFrequency = 70;

        /// <summary>
        /// Teach Burst Period Number
        /// </summary>
        public const int BurstPeriodNumber = 72;

        /// <summary>
        /// Teach Echo Filter
        /// </summary>
        public const int EchoFilter = 74;

        /// <summary>
        /// Teach Start Of the Ramp
        /// </summary>
        public const int StartOftheRamp = 75;

        /// <summary>
        /// Teach Minimum Window
        /// </summary>
        public const int MinimumWindow = 93;

        /// <summary>
        /// Sensor Reference
        /// </summary>
        public const int SensorReference = 0;

        /// <summary>
        /// Use Farther Echoes
        /// </summary>
        public const int UseFartherEchoes = 125;

        /// <summary>
        /// ClientId
        /// </summary>
        public const int ClientId = 24;

        /// <summary>
        /// SensorUpload On Going
        /// </summary>
        public const int UploadOnGoing = 126;

        /// <summary>
        /// Presentation Data
        /// </summary>
        public const int PresentationData = 120;

        /// <summary>
        /// Time Of Flight Coefficient
        /// </summary>
        public const int TimeOfFlightCoefficient = 999;

        /// <summary>
        /// FirmwareVersion
        /// </summary>
        public const int FirmwareVersion = 131;

        /// <summary>
        /// FirmwareVersionDualOutput
        /// </summary>
        public const int FirmwareVersionDualOutput = 160;

        /// <summary>
        /// FirmwareVersion_WB
        /// </summary>
        public const int FirmwareVersion_WB = 199;

        /// <summary>
        /// Serial Number
        /// </summary>
        public const int SerialNumber = 240;

        /// <summary>
        /// Noise Phase Detect Mode
        /// </summary>
        public const int NoisePhaseDetectMode = 159;

        /// <summary>
        /// Noise Phase Detect Threshold
        /// </summary>
        public const int NoisePhaseDetectThreshold = 164;

        /// <summary>
        /// Noise Indication Time Delay Off
        /// </summary>
        public const int NoiseIndicationTimeDelayOff = 166;

        /// <summary>
        /// Ecu Name Word 1
        /// </summary>
        public const int EcuNameWord1 = 168;

        /// <summary>
        /// Ecu Name Word 2
        /// </summary>
        public const int EcuNameWord2 = 170;

        /// <summary>
        /// Ecu Name Word 3
        /// </summary>
        public const int EcuNameWord3 = 172;

        /// <summary>
        /// Ecu Name Word 4
        /// </summary>
        public const int EcuNameWord4 = 174;

        /// <summary>
        /// Source Address
        /// </summary>
        public const int SourceAddress = 176;

        /// <summary>
        /// Destination Address
        /// </summary>
        public const int DestinationAddress = 177;
    }
}
