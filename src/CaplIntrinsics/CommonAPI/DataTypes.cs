using System;
using System.Collections.Generic;
using System.Linq;


namespace Vector.CaplIntrinsics.CommonAPI {
    /// <summary>
    /// Indicates whether a function should be called by value or by reference
    /// </summary>
    public enum ParamUseType
    {
        /// <summary>
        /// Passed as a copy.
        /// </summary>
        callByValue,
        /// <summary>
        /// Passed by reference; ToString adds "&amp;" after the type.
        /// </summary>
        callByReference
    }

    /// <summary>
    /// Function type. Note that they must match the ones in AppIntrinsicFunctionData struct
    /// </summary>
    public enum EFunctionType
    {
        eUndefined = 0,		// unknown function type
        eFunction = 1,		// regular CAPL function
        eTestCase = 2,		// CAPL testcase
        eTestFunction = 3,	// CAPL TestWrite, TestWriteErrColor etc. functions
        eMainTest = 4,	    // CAPL testseries
        eTestSequence = 5,	// CAPL test sequence
    };

    /// <summary>
    /// Defines all valid CAPL types. This enum defines position of bits to be checked against the
    /// corresponding bitmask HostSysEnv.CaplTypeMask.
    /// </summary>
    public enum CaplTypeBits
    {
        CMSK_CAPL = 0,          /* CAPL-Datei mit 32 Bit Bytecode						*/
        CMSK_WINRT = 1,         /* CAPL-Datei mit 8 Bit Bytecode (Windows Runtime)		*/
        CMSK_ANLYZ = 2,         /* CANalyzer												*/
        CMSK_CANOE = 3,         /* CANoe / CANalyzer 4									*/
        CMSK_CANWIN = 4,        /* CANwin (32 Bit Pseudoheader)							*/
        CMSK_CANDOS = 5,        /* CANdos (16 Bit Pseudoheader)							*/
        CMSK_TEST = 6,          /* CExecutableTest vorhanden							*/
        CMSK_BAP = 7,           /* Bap-Projekt-Datei (.bapproj) vorhanden				*/
        CMSK_CANOE_FULL = 8,    /* CANoe full		                       				*/
        CMSK_CANOE_LT = 9,      /* CANoe lite		                       				*/
        CMSK_SNIPPET = 10,      /* Code snippet	                       				    */
        CMSK_TESTUNIT = 11,     /* Test unit		                       				*/
        CMSK_TESTUNITGEN = 12,  /* Generated Test unit		                          	*/
        CMSK_CHAIN = 13,		/* Own process in Chain Designer						*/
        CMSK_LOGGER = 14,       /* Logger Consistency Check C#							*/
        CMSK_SIMNODE = 15,      /* SimNode                                              */

        /// <summary>
        /// One past the highest bit in use; it is not a valid type bit itself.
        /// </summary>
        LAST_ENTRY              /* Niedrigste belegte Bit-Nummer						*/
    };

    /// <summary>
    /// Implemented by elements that can be hidden by a CAPL filter
    /// </summary>
    public interface IFilterable
    {
        bool IsFiltered(CaplFilter filter);
    }

    /// <summary>
    /// Describes a function parameter / return value
    /// </summary>
    public class FunctionParameter
    {
        public FunctionParameter()
        {
            /* Only for NUnit */
        }

        /// <summary> Number of array dimensions </summary>
        public int ArrayDimensions { get; set; }

        /// <summary> Name of parameter / return value </summary>
        public string Name { get; set; }

        /// <summary> Should the value be passet by value or by reference </summary>
        public ParamUseType ParamUseType { get; set; }

        /// <summary> Name of type in CAPL </summary>
        public string Type { get; set; }
        
        /// <summary>
        /// Create string representation of the function parameter.
        /// </summary>
        /// <returns>Valid signature for this parameter</returns>
        public override string ToString()
        {
            // Output is type, optional "&", a space only when a name exists, then name and
            // brackets. Example: Type "long", by reference, Name "v", ArrayDimensions 2 gives
            // "long& v[][]".
            return string.Format("{0}{1}{2}{3}",
                Type,
                ParamUseType == ParamUseType.callByReference ? "&" : "",
                string.IsNullOrWhiteSpace(Name) ? "" : " ",
                GetInsertString());
        }

        public string GetInsertString()
        {
            // One "[]" per dimension follows the name; zero dimensions leaves the name alone, and
            // a null name yields only the brackets.
            return string.Format("{0}{1}",
                Name,
                string.Concat(Enumerable.Repeat("[]", ArrayDimensions)));
        }
        
    }

    /// <summary>
    /// Defines a fully qualified function signature
    /// </summary>
    public class FunctionSignature : IFilterable 
    {
        public FunctionSignature()
        {
            Parameters = new List<FunctionParameter>();
        }

        /// <summary> Type of the function that this signature applies to as defined in 
        /// HostApiFunctionsDefines.h. Each CAPL type has a bit in this field. </summary>
        public int CaplType { get; set; }

        /// <summary> Category of this signature (can be null) </summary>
        public Category Category { get; set; }

        public bool Deprecated { get; set; }

        public bool HandlerMultipleAllowed { get; set; }

        /// <summary> Description of the functions behaviour (can be longer/shorter/null) </summary>
        public string Description { get; set; }

        /// <summary> List of parameters that this signature defines </summary>
        public List<FunctionParameter> Parameters { get; set; }

        /// <summary> Return type of this function (null for void) </summary>
        public FunctionParameter Returns { get; set; }

        /// <summary> Function or handler this signature applies to </summary>
        public IntrinsicFunctionOrHandler ParentFunction { get; set; }

        /// <summary> parameter list as text </summary>
        public string SignatureTxt { get; set; }

        public bool IsStaticFunction { get; set; }

        /// <summary>
        /// Gets the insert string for CAPL editor
        /// </summary>
        /// <returns>Always an empty string</returns>
        public string GetInsertString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Creates function signature to be inserted as declaration.
        /// </summary>
        /// <returns>Valid declaration string</returns>
        /// <remarks>This is used to generate the list that was used by VTOpenLab</remarks>
        public string GetSignature()
        {
            if (ParentFunction != null) {
                return GetSignature(ParentFunction.ClassName, ParentFunction.Name);
            } else
                return GetSignature("<undefined>", "<undefined>");
        }

        /// <summary>
        /// Creates function signature to be inserted as declaration.
        /// </summary>
        /// <returns>Valid declaration string</returns>
        /// <remarks>This is used to generate the list that was used by VTOpenLab</remarks>
        /// <remarks>This means that parameters/returns may not have a type attribute, but only type value</remarks>
        public string GetSignature(string funcClass, string funcName)
        {
            // funcClass is accepted but never enters the output. The trailing ";" is part of the
            // text matched by the favourite lookup.
            return string.Format("{0} {1};",
                Returns != null ? Returns.ToString() : "void",
                GetSignatureInternal("", funcName));
        }

        private string GetSignatureInternal(string funcClass, string funcName)
        {
            string signature = funcName;
            // SignatureTxt must not be null here; when it holds text it replaces the generated
            // parameter list and is appended right after the name.
            if (SignatureTxt.Length > 0)
            {
                signature += SignatureTxt;
            }
            else
            {
                // string.Join calls FunctionParameter.ToString for each entry, so an empty list
                // yields "name()".
                signature = signature + "(" + string.Join(", ", Parameters) + ")";
            }
            return signature;
        }


        /// <summary>
        /// Creates function signature to be inserted as declaration.
        /// </summary>
        /// <returns>Valid declaration string</returns>
        /// <remarks>This is used to generate the list that was needed by the test PreProcessor</remarks>
        public string GetSignatureForExportTable(EFunctionType eFuncType, string funcName)
        {
            // eMainTest and eFunction are not treated as tests, so they keep the real return type.
            bool IsATest = (eFuncType == EFunctionType.eTestCase) || (eFuncType == EFunctionType.eTestFunction) || (eFuncType == EFunctionType.eTestSequence);
            // For test kinds the enum value indexes FunctionTypeName, so the array order must
            // follow EFunctionType. Example: eTestCase (2) gives "testcase".
            string Returns4Testcase = IsATest ? FunctionTypeName[(int)eFuncType] : (Returns != null ? Returns.ToString() : "void");

            return string.Format("{0} {1}", Returns4Testcase,                               // Example: void
                                            GetSignatureInternal("", funcName)              // Example: write(string format, ...)
                                            );     
        }


        /// <summary>
        /// returns the signature in the uml sequence diagram style
        /// </summary>
        public string GetSignatureUML()
        {
            return GetSignatureUML(ParentFunction != null ? ParentFunction.Name : "<undefined>");
        }

        public string GetSignatureUML(string funcName)
        {
            string signature = funcName;
            // Example: name "f", no SignatureTxt, one "int x" parameter and no return value gives
            // "f(int x): void".
            if (SignatureTxt.Length > 0) signature = signature + SignatureTxt + ": ";
            else signature = signature + "(" + string.Join(", ", Parameters) + "): ";
            signature = signature + (Returns != null ? Returns.ToString() : "void");
            return signature;
        }

        public bool IsFavourite {
            // mInitialized is never set to true here, so the favourite lookup runs again on every
            // read.
            get { if (!mInitialized) mIsFavourite = FavouriteFunctions.IsFavourite(this); return mIsFavourite; }
        }

        #region IFilterable Member

        public bool IsFiltered(CaplFilter filter)
        {
            // A signature without a category can never be hidden by a filter.
            if (Category == null)
                return false;
            return Category.IsFiltered(filter);
        }

        #endregion

        /// <summary>
        /// Indexed by the EFunctionType value; adding an enum member without adding a name here
        /// makes the lookup go out of range.
        /// </summary>
        static string[] FunctionTypeName =      // Important: Order must match with the enum values!
         {
            "undefined",
            "function",
            "testcase",
	        "testfunction",
	        "maintest",
	        "testsequence"            
        };

        private bool mInitialized = false;
        private bool mIsFavourite = false;
    }

    public class CaplFilter
    {
        public HashSet<Category> FilteredCategories { get; set; }


        public CaplFilter()
        {
            FilteredCategories = new HashSet<Category>();
        }

        private void AddFiltered(Category cat)
        {
            FilteredCategories.Add(cat);
        }
    }

    public class Category : IFilterable
    {
        public const int ID_UNDEFINED = -1;

        public Category()
        {
            Functions = new List<FunctionSignature>();
            Children = new Dictionary<int, Category>();
            Parent = null;
            BusOrOption = false;
            Filterable = false;
            Id = ID_UNDEFINED;
            Name = "Default";
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public bool BusOrOption { get; set; }
        public bool Filterable { get; set; }
        public List<FunctionSignature> Functions { get; set; }
        public Dictionary<int, Category> Children { get; set; }
        public Category Parent { get; set; }
        
        public void AddChildCategory(Category category)
        {
            // Children are keyed by Id, so a second child with the same Id is silently ignored,
            // including two children that both still have ID_UNDEFINED.
            if(!Children.ContainsKey(category.Id))
                Children.Add(category.Id,category);
        }

        /// <summary>
        /// A category is hidden when any ancestor is hidden or when the filter holds a category
        /// with the same Name. Matching is by name, not by reference, so equally named categories
        /// hide together.
        /// </summary>
        public bool IsFiltered(CaplFilter filter)
        {
            if (Parent != null && Parent.IsFiltered(filter))
                return true;

            // A null filter or a null FilteredCategories set throws here.
            var res = from cat in filter.FilteredCategories
                      where cat.Name == Name
                      select cat;

            return (res.Count() > 0);
        }
    }

    public class CategoryFilter
    {
        public Dictionary<Category, bool> Categories { get; set; }

        public CategoryFilter()
        {
            Categories = new Dictionary<Category, bool>();
        }
    }

    internal static class FavouriteFunctions
    {
        /// <summary>
        /// Adds entries without clearing, so calling it twice duplicates them. Callers call it only
        /// while the name list is still empty.
        /// </summary>
        public static void InitializeFavouriteFunctions()
        {
            mFavouriteFunctions.Add("setTimer");
            mFavouriteFunctions.Add("cancelTimer");
            mFavouriteFunctions.Add("write");
            mFavouriteFunctions.Add("output");

            // Entries must match GetSignature() output character for character, including spacing
            // and the trailing ";".
            mFavouriteSignatures.Add("void cancelTimer(timer t);");
            mFavouriteSignatures.Add("void cancelTimer(msTimer t);");
            mFavouriteSignatures.Add("void output(message msg);");
            mFavouriteSignatures.Add("void setTimer(timer t, long duration);");
            mFavouriteSignatures.Add("void setTimer(timer t, long durationSec, long durationNanoSec);");
            mFavouriteSignatures.Add("void setTimer(msTimer t, long duration);");
            mFavouriteSignatures.Add("void write(char format[], ... );");
            mFavouriteSignatures.Add("void output(message msg);");
            mFavouriteSignatures.Add("void output(pg msg);");
            mFavouriteSignatures.Add("void output(linFrame msg);");
            mFavouriteSignatures.Add("void output(mostMessage msg);");
            mFavouriteSignatures.Add("void output(mostRawMessage msg);");
            mFavouriteSignatures.Add("void output(mostAmsMessage msg);");
            mFavouriteSignatures.Add("void output(beanMessage msg);");
            mFavouriteSignatures.Add("void output(gmLanMessage msg);");
            mFavouriteSignatures.Add("void output(frSlot flexRaySlot);");
            mFavouriteSignatures.Add("void output(frFrame flexFrame);");
            mFavouriteSignatures.Add("void output(frStartCycle flexStartCycle);");
            mFavouriteSignatures.Add("void output(frSymbol flexSymbol);");
            mFavouriteSignatures.Add("void output(frPocState flexPocState);");
            mFavouriteSignatures.Add("void output(frError flexError);");
            mFavouriteSignatures.Add("void output(frPDU pdu);");
            mFavouriteSignatures.Add("void output(j1587Message J1587Message);");
            mFavouriteSignatures.Add("void output(j1587Param J1587Param);");
            mFavouriteSignatures.Add("void output(long );");
            mFavouriteSignatures.Add("void output(errorFrame errorframe);");
            mFavouriteSignatures.Add("void output(errorFrame errorframe, long activeFlagLength, long passiveFlagLength);");
            mFavouriteSignatures.Add("void output(unspecified frame unspecified frame);");
            mFavouriteSignatures.Add("void output(bapMessage msg);");
            mFavouriteSignatures.Add("void write(char format[], ...);"); 
        }

        public static bool HasFavouriteSignature(IntrinsicFunctionOrHandler intrinsicFunction)
        {
            bool retVal = false;
            if (intrinsicFunction != null)
            {
                // Lazy initialisation without a lock; concurrent first calls can fill the lists
                // more than once.
                if (mFavouriteFunctions.Count == 0)
                    InitializeFavouriteFunctions();
                // The name check comes first so the signature text is built only for names that
                // can be favourites.
                if (mFavouriteFunctions.Contains(intrinsicFunction.Name))
                {
                    foreach (FunctionSignature signature in intrinsicFunction.Signatures)
                    {
                        if (IsFavourite(signature))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        public static bool IsFavourite(FunctionSignature signature)
        {
            bool retVal = false;
            if (signature != null)
            {
                if (signature.ParentFunction != null)
                {
                    if (mFavouriteFunctions.Count == 0)
                        InitializeFavouriteFunctions();
                    if (mFavouriteFunctions.Contains(signature.ParentFunction.Name))
                    {
                        // Compares against GetSignature(), which uses the parent name and prints
                        // "void" when there is no return value.
                        retVal = mFavouriteSignatures.Contains(signature.GetSignature());
                    }
                }    
            }
            return retVal;
        }

        /// <summary>
        /// Shared by every caller for the life of the process and never cleared.
        /// </summary>
        private static List<string> mFavouriteFunctions = new List<string>();
        private static List<string> mFavouriteSignatures = new List<string>();
    }

    /// <summary>
    /// Describes an intrinsic function or handler
    /// </summary>
    public class IntrinsicFunctionOrHandler
    {
        public IntrinsicFunctionOrHandler()
        {
            Signatures = new List<FunctionSignature>();
        }

        /// <summary>
        /// Name of the intrinsic function or handler
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Class that this intrinsic function belongs to (constructor)
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// List of signatures found for this function or handler
        /// </summary>
        public List<FunctionSignature> Signatures { get; set; }
        
        /// <summary>
        /// The name to dispaly for this function. This can be null.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Whether one or more of this intrinsic's signatures are favourites
        /// </summary>
        public bool HasFavouriteSignature { get { return FavouriteFunctions.HasFavouriteSignature(this); } }
    }
}
