using System;
using System.Collections.Generic;
using System.Linq;
using Vector.CANalyzer;

namespace Vector.CaplIntrinsics.Env
{
    public class SystemEnvironment
    {


        public string CanFile { get; set; }
        public string BinFile { get; set; }

        public BusTypeChannels BusChannels { get; set; }

        public Databases DefaultDatabases { get; set; }
        public Databases LocalDatabases { get; set; }
        public List<CddDbFile> DatabasesCdd { get; set; }

        public List<ProtocolType> CYWProtocolsUsed { get; set; }

        public List<NodeNetwork> NodeNetworks { get; set; }
        public List<Network> Networks { get; set; }

        public List<CdlFile> Libraries { get; set; }

        public List<string> Includes { get; set; }
        public List<string> SysVars { get; set; }
        public string SysVarInternals { get; set; }

        public List<string> FBLibraryPaths { get; set; }

        /// <summary>
        /// Keyed by warning number; the bool is the per-warning flag.
        /// </summary>
        public Dictionary<long, bool> Warnings { get; set; }

        public List<HashCode> HashCodes { get; set; }

        public string ActiveCANoeConfigurationPath { get; set; }
        public int ActiveCANoeLicenseBits { get; set; }
        public bool IsCANalyzer { get; set; }
        public ComponentVersion CANwinVersionNumber { get; set; }

        /// <summary>
        /// CAPL Type Mask
        /// </summary>
        /// <see cref="Vector.CaplIntrinsics.CommonAPI.CaplTypeBits"/>
        /// 
        public uint CaplTypeMask { get; set; }

        public bool EnvironmentVariables { get; set; }

        public bool CompareDwordAsLong { get; set; }
        public string NodeName { get; set; }
        public uint TraceMask { get; set; }
        public int MessageType { get; set; }
        public uint TestUnitContext { get; set; }

        /// <summary>
        /// Type of the script (e.g. StandardNode, TestModule)
        /// </summary>
        public TestModuleEnum TestModuleType { get; set; }

        /// <summary>
        /// Indicates whether we're dealing with a test module
        /// </summary>
        public bool IsTestmodule
        {
            // Every value except StandardNode, including TestUnit and TestUnitGenerated, counts as
            // a test module.
            get { return TestModuleType != TestModuleEnum.StandardNode; }
        }
        public DebugFileType GenerateDebugFile { get; set; }
        public string ReportCaplLibrary { get; set; }
        public bool ShowDatabaseName { get; set; }

        /// <summary>
        /// If this is 0 : CAPL - Target is PC
        /// if it is 1 : VN7600
        /// if it is 2 : no current product (former test version TCP-IP)
        /// if it is 3 : PC 64
        /// </summary>
        public TargetMachineType TargetMachine { get; set; }

        /// <summary>
        /// No diagnostics if 0 - otherwise diagnostics required
        /// </summary>
        public bool UseDiagnostics { get; set; }

        /// <summary>
        /// No = 0, DisplayHexMode = 1 for SymSel.
        /// Accessed from CAPL environment functions getValue and putValue
        /// if symbolic names of symbolic variable are given for parameter value.
        /// </summary>
        public bool SymSelDisplayHexMode { get; set; }

        /// <summary>
        /// Flag for runnning qmcomp on en.file in test module simulation
        /// TRUE: access to DB variables refers to the whole network
        /// FALSE: access to DB variables refers to the node containing the TestModule
        /// </summary>
        public bool GlobalDatabaseAccess { get; set; }

        /// <summary>
        /// V2xx means 200 --> Version 2.00
        /// </summary>
        public int VersionNumber { get; set; }

        public int TargetBaseAddress { get; set; }
        public int TargetMemorySize { get; set; }

        public long CompilationUnitID { get; set; }

        public string TestSVRootNamespace { get; set; }

        /// <summary>
        /// FunctionBusLibrary's open info string for test modules
        /// </summary>
        public string FunctionBusLibraryOpenInfoString { get; set; }

        public int ThreadSafetyFlags { get; set; }

        public bool OptimizeStringConstants { get; set; }
        
        /// <summary>
        /// Number of the selected active CAPL debugger instance.
        /// 0 or 1 in single CAPL script applications, up to a maximum 32 
        /// in CTD/SNiPs or CXL applications.
        /// </summary>
        /// <remarks> 
        /// Q: Where is this set?
        /// A: User interface value; will be initialized in VT10_UI.cpp in CVT10_UICalls::Init_CVT10_UICalls()
        ///    Set to 0 if no active CAPL debugger instance has been specified / does not exist. 
        /// Q: Where is this used?
        /// A: - Determining the correct owner in CAsyncVT10_UICalls_Communication::Select___() and Set___() methods
        ///    - Entering/Exiting commands
        ///    - XML application interface
        /// Q: Test/change this value during runtime of the application?
        /// A: Test (check if -1) 
        /// Q: When is this value determined/changed?
        /// A: - Determined at application startup in CVT10_UICalls::Init_CVT10_UICalls()
        ///    - Changed by CVT10_UICalls::OnUserInterfaceDebugInstanceSelect()
        /// </remarks>
        public int ActiveDebuggerInstance { get; set; }

        /// <summary>
        /// DefaultPDU size (only if multiple PDU parsing is supported, 4.0)
        /// </summary>
        public int DefaultPDUSize { get; set; }

        /// <summary>
        /// Is multiple PDU parsing supported (4.0 nodes contained in configuration) ?
        /// </summary>
        public bool UsesPDULayer { get; set; }

        /// <summary>
        /// E.g. In test units the check can be switched off
        /// </summary>
        public bool CheckDiagnosticSymbols { get; set; }

        /// <summary>
        /// Generates enum declaration with $ rather than @ in the Date element
        /// for backwards compatibility.
        /// </summary>
        public bool GenerateEnumTypesFromSystemEnvironment { get; set; }


        public SystemEnvironment()
        {
            DefaultDatabases = new Databases();
            LocalDatabases = new Databases();
            DatabasesCdd = new List<CddDbFile>();

            CYWProtocolsUsed = new List<ProtocolType>();

            NodeNetworks = new List<NodeNetwork>();
            Networks = new List<Network>();

            Libraries = new List<CdlFile>();
            Includes = new List<string>();
            Warnings = new Dictionary<long, bool>();

            BusChannels = new BusTypeChannels();

            HashCodes = new List<HashCode>();
            SysVars = new List<string>();

            FBLibraryPaths = new List<string>();

            TraceMask = 0;
            TestModuleType = TestModuleEnum.StandardNode;
            TargetMachine = TargetMachineType.kCAPLTarget_X86_Standard;
            OptimizeStringConstants = true;
            // Default PDU size used when a configuration parses multiple PDUs.
            DefaultPDUSize = 512;
            UsesPDULayer = false;
            CheckDiagnosticSymbols = true;
            GenerateEnumTypesFromSystemEnvironment = false;

            // -1 means no debugger instance was specified; real instance numbers start at 0.
            ActiveDebuggerInstance = -1;//default not specified
        }

        /// <summary>
        /// This function IsOptionBitSet
        /// </summary>
        /// <param name="option">License Number: enum VLicPackage</param>
        /// <returns>bool</returns>
        public bool IsOptionBitSet(VLicPackage option)
        {
            // Each VLicPackage value is a bit position. Example: kLic_LIN (3) tests the bit with
            // value 8. With a 32-bit int, only values up to 31 map to distinct bits.
            return ((ActiveCANoeLicenseBits & (1 << (int)option)) != 0);
        }
    }
    /// <summary>
    /// Indicates whether debug file needs to be generated and what type it is
    /// </summary>
    public enum DebugFileType
    {
        NoDebugFile,
        NormalDebugFile,
        ProfilerDebugFile
    }

    /// <summary>
    /// Name of vector licence package
    /// </summary>
    public enum VLicPackage
    {
        kLic_NoPackage,
        kLic_CoreFrame,                 // Only basic CoreFrame, no Node Layer. 
        kLic_CAN,
        kLic_LIN,
        kLic_MOST,
        kLic_FlexRay,
        kLic_GPS,
        kLic_DiVa,
        kLic_Xcp,
        kLic_Optolyzer_Integration,
        kLic_MCD_3D_Client,
        kLic_Scope,
        kLic_CANoelt,
        kLic_J1587,
        kLic_J1939,
        kLic_ISO11783,
        kLic_Ethernet,
        kLic_Car2x,
        kLic_CANaero,
        kLic_CANopen,
        kLic_OEM_B,
        kLic_AMD,
        kLic_AFDX,
        kLic_A429

    }

    /// <summary>
    /// Target machine
    /// </summary>
    /// <remarks>
    /// CAPL Target is PC : 0
    /// CAPL Target is VN7600: 1       
    /// no current product (former test version TCP-IP) : 2
    /// CAPL Target is PC 64 : 3
    /// </remarks>
    public enum TargetMachineType
    {
        kCAPLTarget_X86_Standard,
        kCAPLTarget_ARM_VN7600,
        kUnusedObsolete,
        kCAPLTarget_X64
    }

    /// <summary>
    /// Which driver to use to send this message
    /// </summary>
    public enum ProtocolType
    {
        Undefined = 0,
        J1939 = 1,
        BAP = 2,
        GMLan = 3
    }

    /// <summary>
    /// Type of the CAPL script and/or test module it belongs to
    /// </summary>
    /// <remarks>Add new items at the END of the list</remarks>
    public enum TestModuleEnum
    {
        StandardNode,
        TestModule,
        TestUnit,
        TestUnitGenerated
    }

    public class HashCode
    {
        public HashCode(uint value)
        {
            Value = value;
        }

        public uint Value { get; set; }
    }

    public class AppChannelNumber
    {
        public AppChannelNumber(Int32 value)
        {
            Value = value;
        }

        public Int32 Value { get; set; }
    }

    public class ComponentVersion
    {
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int BuildNumber { get; set; }
        public int ServicePack { get; set; }

        /// <summary>
        /// Accepts "." or "," as separators and requires exactly four numeric parts. Example:
        /// "8,2,40,1" gives 8, 2, 40 and service pack 1.
        /// </summary>
        public ComponentVersion(string versionString)
        {
            if (string.IsNullOrEmpty(versionString))
            {
                // Null or empty text fails early with a parsing exception, not a generic one.
                throw new SysEnvParsingException("CANwin version number is undefined.");
            }

            string[] versionTokens = versionString.Split(new char[] { '.', ',' });
            if (versionTokens.Length == 4)
            {
                // Non-numeric parts throw FormatException from Int32.Parse, not
                // SysEnvParsingException.
                MajorVersion = Int32.Parse(versionTokens[0]);
                MinorVersion = Int32.Parse(versionTokens[1]);
                BuildNumber = Int32.Parse(versionTokens[2]);
                ServicePack = Int32.Parse(versionTokens[3]);
            }
            else
            {
                throw new SysEnvParsingException("Parsing of CANwin version number failed: " + versionString);
            }
        }
    }

    public class Databases
    {
        public Databases()
        {
            DatabasesDbc = new List<DbcDbFile>();
            DatabasesMost = new List<MostDbFile>();
            DatabasesBap = new List<BapDbFile>();
            DatabasesParam = new List<ParamDbFile>();
            DatabasesVarProp = new List<VarPropDbFile>();
            DatabasesDiag = new List<CddDbFile>();
        }

        public List<DbcDbFile> DatabasesDbc { get; set; }
        public List<MostDbFile> DatabasesMost { get; set; }
        public List<BapDbFile> DatabasesBap { get; set; }
        public List<ParamDbFile> DatabasesParam { get; set; }
        public List<VarPropDbFile> DatabasesVarProp { get; set; }

        /// <summary>
        /// Access to diagnostic information, which is defined using the Diagnostic Configuration Editor.
        /// Each .cdd file defines a certain aspect of the whole diagnostic specification, e.g. data, 
        /// services or diagnostic log messages. 
        /// </summary>
        /// <remarks>
        /// 
        /// Everything in this file relates to node m_dwContext.
        /// The ECU simulation is stored in: m_EcuSim. Inside the node's context the simulation state 
        /// and requested server or client port can be found through: m_EcuSim.Nodes[m_dwContext]
        /// m_bConfigValid indicates whether the configuration is valid: i.e. PrepareRun() was successful.
        /// 
        /// g_pLogBuffer contains the log file(*.diaglog.xml) content and is built and written out to the
        /// specified file while diagnostic activity is simulated.
        /// 
        /// g_bDbExterior indicates whether the diagnostic database is defined in node-layer mode or in 
        /// extended mode. The class variable g_pDatabase contains references to all databases loaded.
        /// g_pDbDiagData contains a copy of the data stored in one or more CDD databases. 
        /// Only the diagnostic data necessary to simulate the node defined in this test node or make 
        /// available to the global environment, is stored here.
        /// Within that CDiagData object the key classes are: CDiagElementList and CDiagGroupList.
        /// The former contains all data elements, e.g. each item hold a unique string identifier and
        /// an ECU-specific integer handle.
        /// A group contains pointers to data elements and the unique handle of the container it has
        /// been added to. Each call of AddElement associates the parent group, which was the last
        /// one added, with the preceding data element definition.
        /// </remarks>
        public List<CddDbFile> DatabasesDiag { get; set; }
    }

    public class CdlFile
    {
        public CdlFile(string pathname, bool isNodeLayer, uint caplTypeMask)
        {
            PathName = pathname;
            IsNodeLayer = isNodeLayer;
            CaplTypeMask = caplTypeMask;
        }

        /// <summary> Full path of cdl file as used by system environment </summary>
        public string PathName { get; set; }

        /// <summary> Indicates whether this cdl file was loaded using node layer API </summary>
        public bool IsNodeLayer { get; set; }

        /// <summary> CAPL type mask </summary>
        /// <see cref="Vector.CaplIntrinsics.CommonAPI.CaplTypeBits"/>
        public uint CaplTypeMask { get; set; }
    }

    public class DbcDbFile
    {
        public string PathName;
        public string DbName;
        public string OpenInfoString;
        public BusType NetworkBusType;
        public ulong ChannelMask;

        // Indicates whether the DBC has a 4.0 node using it (resulting in multiple PDU parsing
        // using the default pdu size
        public bool UsesPDULayer;

        public DbcDbFile(string pathname, string dbName, string openInfoString, BusType networkBusType, ulong channelMask, bool usesPDULayer = false)
        {
            PathName = pathname;
            DbName = dbName;
            OpenInfoString = openInfoString;
            NetworkBusType = networkBusType;
            ChannelMask = channelMask;
            UsesPDULayer = usesPDULayer;
        }

        /// <summary>
        /// If there is an open info string use that otherwise use the path.
        /// </summary>
        /// <returns>Open info string or path</returns>
        public string GetInfoStringOrPath()
        {
            // An empty OpenInfoString counts as missing and falls back to the path.
            return string.IsNullOrEmpty(OpenInfoString) ? PathName : OpenInfoString;
        }

    }

    public class MostDbFile
    {
        public string PathName { get; set; }
        public string DbName;
        public BusType NetworkBusType;
        public ulong ChannelMask { get; set; }

        public MostDbFile(string pathname, string dbName, BusType networkBusType, ulong channelMask)
        {
            PathName = pathname;
            DbName = dbName;
            NetworkBusType = networkBusType;
            ChannelMask = channelMask;
        }
    }

    public class BapDbFile
    {
        public string PathNameDF { get; set; }
        public string PathNamePD { get; set; }
        public UInt16 Channel { get; set; }

        public BapDbFile(string pathnameDF, string pathnamePD, UInt16 channel)
        {
            PathNameDF = pathnameDF;
            PathNamePD = pathnamePD;
            Channel = channel;
        }
    }

    public class DbFile
    {
        public string FullFilePath { get; set; }
        public string OpenInfoString { get; set; }

        public DbFile(string fullFilePath, string openInfoString)
        {
            OpenInfoString = openInfoString;
            FullFilePath = fullFilePath;
        }
    }

    public class ParamDbFile : DbFile
    {
        public ParamDbFile(string fullFilePath, string openInfoString)
            : base(fullFilePath, openInfoString)
        {
        }
    }

    public class VarPropDbFile : DbFile
    {
        public VarPropDbFile(string fullFilePath, string openInfoString)
            : base(fullFilePath, openInfoString)
        {
        }
    }

    public class CddDbFile
    {
        public CddDbFile(string path, string qualifier, string variant, string language)
        {
            Path = path;
            Qualifier = qualifier;
            Variant = variant;
            Language = language;
        }

        public string Path { get;  set; }
        public string Qualifier { get; set; }
        public string Variant { get; set; }
        public string Language { get; set; }
    }

    public class NodeNetwork
    {
        /// <summary>
        /// Networks built through Network constructors always get ProtocolType.Undefined.
        /// </summary>
        public NodeNetwork(BusType busType, AppChannelNumber channelNumber, ProtocolType protocolType = Env.ProtocolType.Undefined)
        {
            BusType = busType;
            ChannelNumber = channelNumber;
            ProtocolType = protocolType;
        }

        public BusType BusType { get; set; }
        public ProtocolType ProtocolType { get; set; }
        public AppChannelNumber ChannelNumber { get; set; }
    }

    public class Network : NodeNetwork
    {
        /// <summary> Network name </summary>
        public string Name { get; set; }

        /// <summary> Network name without substitutes of default network name </summary>
        public string OriginalName { get; set; }

        public Network(string name, string originalName, BusType busType, AppChannelNumber channelNumber)
            : base(busType, channelNumber)
        {
            Name = name;
            OriginalName = originalName;
        }

        /// <summary>
        /// Uses the same name for Name and OriginalName when no default name was substituted.
        /// </summary>
        public Network(string name, BusType busType, AppChannelNumber channelNumber)
            : this(name, name, busType, channelNumber)
        {

        }
    }

    public class BusTypeChannels
    {
        public int CANChannels { get; set; }
        public int LINChannels { get; set; }
        public int MOSTChannels { get; set; }
        public int J1708Channels { get; set; }
        public int FlexRayChannels { get; set; }
        public int EthChannels { get; set; }
        public int AthChannels { get; set; }
        public int KLineChannels { get; set; }
        public int AFDXChannels { get; set; }
        public int A429Channels { get; set; }

        /// <summary>
        /// All counts start at zero, meaning no channels are available until they are set.
        /// </summary>
        public BusTypeChannels()
        {
            CANChannels = 0;
            LINChannels = 0;
            MOSTChannels = 0;
            J1708Channels = 0;
            FlexRayChannels = 0;
            EthChannels = 0;
            AthChannels = 0;
            KLineChannels = 0;
            AFDXChannels = 0;
            A429Channels = 0;

        }

        //set all channels to max, used for tests 
        public void SetToMax()
        {
            CANChannels = BusChannelsMax.MaxCanNo;
            LINChannels = BusChannelsMax.MaxLinNo;
            MOSTChannels = BusChannelsMax.MaxMOSTNo;
            J1708Channels = BusChannelsMax.MaxJ1708No;
            FlexRayChannels = BusChannelsMax.MaxFlexRayNo;
            EthChannels = BusChannelsMax.MaxEthNo;
            AthChannels = BusChannelsMax.MaxAthNo;
            KLineChannels = BusChannelsMax.MaxKLineNo;
            AFDXChannels = BusChannelsMax.MaxAfdxNo;
            A429Channels = BusChannelsMax.MaxA429No;
        }
    }
}
