using System;
using Vector.CaplIntrinsics.CommonAPI;
using Vector.CaplIntrinsics.Env;
using Vector.CaplIntrinsics.FunctionModelAPI;

namespace Example
{
    /// <summary>
    /// Registers one intrinsic function as a calling compiler would and prints its texts.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Module intrinsics = CaplModules.Instance.Intrinsics;
            IntrinsicFunctionOrHandler function = new IntrinsicFunctionOrHandler { Name = "setTimer" };
            FunctionSignature signature = new FunctionSignature
            {
                ParentFunction = function,
                Category = intrinsics.DefaultCategory,
                SignatureTxt = ""
            };
            signature.Parameters.Add(new FunctionParameter { Type = "timer", Name = "t" });
            signature.Parameters.Add(new FunctionParameter { Type = "long", Name = "duration" });
            function.Signatures.Add(signature);
            intrinsics.DefaultCategory.Functions.Add(signature);
            intrinsics.Functions.Add(function);

            Console.WriteLine("Declaration:  " + signature.GetSignature());
            Console.WriteLine("Favourite:    " + signature.IsFavourite);
            Console.WriteLine("Export table: " + signature.GetSignatureForExportTable(EFunctionType.eTestCase, function.Name));
            Console.WriteLine("UML:          " + signature.GetSignatureUML());

            ComponentVersion version = new ComponentVersion("8.2.40.1");
            Console.WriteLine("Version:      {0} {1} {2} {3}", version.MajorVersion, version.MinorVersion, version.BuildNumber, version.ServicePack);
        }
    }
}
