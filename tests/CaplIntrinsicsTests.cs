using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NUnit.Framework;
using Vector.CANalyzer;
using Vector.CaplIntrinsics.CommonAPI;
using Vector.CaplIntrinsics.Env;
using Vector.CaplIntrinsics.FunctionModelAPI;
using Vector.Utilities;

namespace Vector.CaplIntrinsics.Tests
{
    [TestFixture]
    public class FunctionModelTests
    {
        /// <summary>
        /// Builds a signature of the named function with parameters given as "type name" pairs.
        /// </summary>
        private static FunctionSignature Signature(string name, string returns, params string[] parameters)
        {
            IntrinsicFunctionOrHandler function = new IntrinsicFunctionOrHandler { Name = name };
            FunctionSignature signature = new FunctionSignature { ParentFunction = function, SignatureTxt = "" };
            if (returns != null)
                signature.Returns = new FunctionParameter { Type = returns };
            foreach (string parameter in parameters)
            {
                string[] parts = parameter.Split(' ');
                signature.Parameters.Add(new FunctionParameter { Type = parts[0], Name = parts.Length > 1 ? parts[1] : null });
            }
            function.Signatures.Add(signature);
            return signature;
        }

        [Test]
        public void ParameterTextHasTypeReferenceNameAndDimensions()
        {
            FunctionParameter parameter = new FunctionParameter { Type = "long", Name = "v", ParamUseType = ParamUseType.callByReference, ArrayDimensions = 2 };
            Assert.That(parameter.ToString(), Is.EqualTo("long& v[][]"));
            Assert.That(new FunctionParameter { Type = "long" }.ToString(), Is.EqualTo("long"));
        }

        [Test]
        public void DeclarationTexts()
        {
            Assert.That(Signature("f", null, "int x", "char s").GetSignature(), Is.EqualTo("void f(int x, char s);"));
            FunctionSignature signature = Signature("g", "long");
            Assert.That(signature.GetSignature(), Is.EqualTo("long g();"));
            signature.SignatureTxt = "(dword a)";
            Assert.That(signature.GetSignature(), Is.EqualTo("long g(dword a);"));
            Assert.That(new FunctionSignature { SignatureTxt = "" }.GetSignature(), Is.EqualTo("void <undefined>();"));
        }

        [Test]
        public void ExportTableLineNamesTestKinds()
        {
            FunctionSignature signature = Signature("f", "long", "int x");
            Assert.That(signature.GetSignatureForExportTable(EFunctionType.eTestCase, "tc"), Is.EqualTo("testcase tc(int x)"));
            Assert.That(signature.GetSignatureForExportTable(EFunctionType.eTestFunction, "tf"), Is.EqualTo("testfunction tf(int x)"));
            Assert.That(signature.GetSignatureForExportTable(EFunctionType.eTestSequence, "ts"), Is.EqualTo("testsequence ts(int x)"));
            Assert.That(signature.GetSignatureForExportTable(EFunctionType.eFunction, "f"), Is.EqualTo("long f(int x)"));
            Assert.That(signature.GetSignatureForExportTable(EFunctionType.eMainTest, "m"), Is.EqualTo("long m(int x)"));
        }

        [Test]
        public void UmlFormPutsReturnTypeLast()
        {
            Assert.That(Signature("f", null, "int x").GetSignatureUML(), Is.EqualTo("f(int x): void"));
            Assert.That(Signature("g", "long").GetSignatureUML(), Is.EqualTo("g(): long"));
        }

        [Test]
        public void FavouritesMatchWholeDeclaration()
        {
            FunctionSignature setTimer = Signature("setTimer", null, "timer t", "long duration");
            Assert.That(setTimer.IsFavourite, Is.True);
            Assert.That(setTimer.ParentFunction.HasFavouriteSignature, Is.True);

            FunctionSignature write = Signature("write", null, "char format", "...");
            write.Parameters[0].ArrayDimensions = 1;
            Assert.That(write.IsFavourite, Is.True);

            FunctionSignature otherList = Signature("setTimer", null, "timer t");
            Assert.That(otherList.IsFavourite, Is.False);
            Assert.That(otherList.ParentFunction.HasFavouriteSignature, Is.False);
            FunctionSignature otherName = Signature("myTimer", null, "timer t", "long duration");
            Assert.That(otherName.IsFavourite, Is.False);
            Assert.That(otherName.ParentFunction.HasFavouriteSignature, Is.False);
        }

        [Test]
        public void FilterMatchesCategoryOrAncestorByName()
        {
            Category root = new Category { Id = 1, Name = "CAN" };
            Category child = new Category { Id = 2, Name = "Timers", Parent = root };
            FunctionSignature signature = Signature("f", null);
            CaplFilter filter = new CaplFilter();
            Assert.That(signature.IsFiltered(filter), Is.False);

            signature.Category = child;
            Assert.That(signature.IsFiltered(filter), Is.False);
            filter.FilteredCategories.Add(new Category { Name = "Timers" });
            Assert.That(signature.IsFiltered(filter), Is.True);

            filter.FilteredCategories.Clear();
            filter.FilteredCategories.Add(new Category { Name = "CAN" });
            Assert.That(signature.IsFiltered(filter), Is.True);
            Assert.That(new Category { Name = "LIN" }.IsFiltered(filter), Is.False);
        }

        [Test]
        public void AddChildCategoryKeepsFirstOfAnId()
        {
            Category parent = new Category();
            Category first = new Category { Id = 5 };
            parent.AddChildCategory(first);
            parent.AddChildCategory(new Category { Id = 5 });
            Assert.That(parent.Children.Count, Is.EqualTo(1));
            Assert.That(parent.Children[5], Is.SameAs(first));
        }

        [Test]
        public void ModuleRegistryIsOneObjectAcrossThreads()
        {
            typeof(CaplModules).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            CaplModules[] seen = new CaplModules[4];
            Thread[] threads = Enumerable.Range(0, 4).Select(i => new Thread(() => seen[i] = CaplModules.Instance)).ToArray();
            // Holding the registry's lock makes every thread find no instance before it waits for it.
            using (new RunBlockInCriticalSection(typeof(CaplModules).Assembly))
            {
                foreach (Thread thread in threads)
                    thread.Start();
                while (threads.Any(thread => (thread.ThreadState & (ThreadState.WaitSleepJoin | ThreadState.Stopped)) == 0))
                    Thread.Sleep(1);
            }
            foreach (Thread thread in threads)
                thread.Join();
            Assert.That(seen.Distinct().Count(), Is.EqualTo(1));
            Assert.That(CaplModules.Instance, Is.SameAs(seen[0]));
        }

        [Test]
        public void DefaultCategoryIsMadeOnceAndRegistered()
        {
            Module module = new Module();
            Category category = module.DefaultCategory;
            Assert.That(module.DefaultCategory, Is.SameAs(category));
            Assert.That(module.Categories.Count, Is.EqualTo(1));
            Assert.That(module.Categories[Category.ID_UNDEFINED], Is.SameAs(category));
        }

        [Test]
        public void CriticalSectionHoldsMonitorUntilDisposed()
        {
            object protectedObject = new object();
            using (new RunBlockInCriticalSection(protectedObject))
            {
                Assert.That(Task.Run(() => Monitor.TryEnter(protectedObject)).Result, Is.False);
            }
            Assert.That(Task.Run(() => { bool entered = Monitor.TryEnter(protectedObject); if (entered) Monitor.Exit(protectedObject); return entered; }).Result, Is.True);
        }
    }

    [TestFixture]
    public class SystemEnvironmentTests
    {
        [Test]
        public void OnlyStandardNodeIsNoTestModule()
        {
            SystemEnvironment environment = new SystemEnvironment();
            Assert.That(environment.IsTestmodule, Is.False);
            foreach (TestModuleEnum type in new[] { TestModuleEnum.TestModule, TestModuleEnum.TestUnit, TestModuleEnum.TestUnitGenerated })
            {
                environment.TestModuleType = type;
                Assert.That(environment.IsTestmodule, Is.True, type.ToString());
            }
        }

        [Test]
        public void OptionBitIsPackagePosition()
        {
            SystemEnvironment environment = new SystemEnvironment { ActiveCANoeLicenseBits = 1 << 3 };
            Assert.That(environment.IsOptionBitSet(VLicPackage.kLic_LIN), Is.True);
            Assert.That(environment.IsOptionBitSet(VLicPackage.kLic_CAN), Is.False);
            Assert.That(environment.IsOptionBitSet(VLicPackage.kLic_MOST), Is.False);
        }

        [Test]
        public void VersionTakesFourPartsWithEitherSeparator()
        {
            ComponentVersion version = new ComponentVersion("8.2,40.1");
            Assert.That(new[] { version.MajorVersion, version.MinorVersion, version.BuildNumber, version.ServicePack }, Is.EqualTo(new[] { 8, 2, 40, 1 }));
        }

        [TestCase(null)]
        [TestCase("")]
        [TestCase("8.2.40")]
        [TestCase("8.2.40.1.0")]
        public void VersionRejectsMissingOrWrongPartCount(string text)
        {
            Assert.Throws<SysEnvParsingException>(() => new ComponentVersion(text));
        }

        [Test]
        public void SetToMaxUsesHostMaxima()
        {
            BusTypeChannels channels = new BusTypeChannels();
            channels.SetToMax();
            Assert.That(new[] { channels.CANChannels, channels.LINChannels, channels.MOSTChannels, channels.J1708Channels, channels.FlexRayChannels,
                                channels.EthChannels, channels.AthChannels, channels.KLineChannels, channels.AFDXChannels, channels.A429Channels },
                Is.EqualTo(new[] { BusChannelsMax.MaxCanNo, BusChannelsMax.MaxLinNo, BusChannelsMax.MaxMOSTNo, BusChannelsMax.MaxJ1708No, BusChannelsMax.MaxFlexRayNo,
                                   BusChannelsMax.MaxEthNo, BusChannelsMax.MaxAthNo, BusChannelsMax.MaxKLineNo, BusChannelsMax.MaxAfdxNo, BusChannelsMax.MaxA429No }));
        }

        [Test]
        public void DbcDescriptorFallsBackToPath()
        {
            Assert.That(new DbcDbFile("a.dbc", "a", "info", BusType.CAN, 1).GetInfoStringOrPath(), Is.EqualTo("info"));
            Assert.That(new DbcDbFile("a.dbc", "a", "", BusType.CAN, 1).GetInfoStringOrPath(), Is.EqualTo("a.dbc"));
            Assert.That(new DbcDbFile("a.dbc", "a", null, BusType.CAN, 1).GetInfoStringOrPath(), Is.EqualTo("a.dbc"));
        }
    }
}
