using System.Collections.Generic;
using Vector.Utilities;
using Vector.CaplIntrinsics.CommonAPI;
using System.Reflection;
using System.Threading;

namespace Vector.CaplIntrinsics.FunctionModelAPI
{
    public class Module
    {
        private Category mDefaultCategory;

        public string Name { get; set; }
        public List<IntrinsicFunctionOrHandler> Functions { get; set; }
        public Dictionary<int, Category> Categories { get; set; }
        public bool Initialized { get; set; }

        public Category DefaultCategory
        {
            get
            {
                // The default category is created on first access and registered under
                // ID_UNDEFINED. A category already stored under -1 makes Add throw.
                if (mDefaultCategory == null)
                {
                    mDefaultCategory = new Category();
                    Categories.Add(mDefaultCategory.Id, mDefaultCategory);
                }
                return mDefaultCategory;
            }
        }

        public Module()
        {
            Functions = new List<IntrinsicFunctionOrHandler>();
            Categories = new Dictionary<int, Category>();
            Initialized = false;
        }
    }

    public class CaplModules
    {
        private static CaplModules _instance = null;

        public static CaplModules Instance
        {
            get
            {
                CaplModules instance = null;
                // Reads the shared field atomically into a local. The lock is taken only when it
                // is still null, and the null check is repeated inside it.
                Interlocked.Exchange(ref instance, _instance);

                if (instance == null)
                {
                    // The executing assembly serves as the lock object, so any other code that
                    // locks the same assembly object competes for this lock.
                    using (new RunBlockInCriticalSection(Assembly.GetExecutingAssembly()))
                    {
                        if (_instance == null)
                        {
                            instance = new CaplModules();
                            // The instance is published only after it is fully constructed, so
                            // readers outside the lock never see a partial object.
                            Interlocked.Exchange(ref _instance, instance);
                        }
                        else
                        {
                            instance = _instance;
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Runtime initialization of the static fields of CaplModules.
        /// </summary>
        /// <remarks>
        /// This static constructor is called before the CaplModules class becomes 
        /// visible in the CLR. The .NET Framework guarantees that a static constructor 
        /// is called exactly one time before the first instance of the CaplModules 
        /// class is created and before the static properties of the CaplModules class 
        /// are accessed. Static constructors are never called explicitly.
        /// </remarks>
        static CaplModules()
        {
        }

        /// <summary>
        /// Constructur of the CaplModules class.
        /// </summary>
        /// <remarks>
        /// Because this constructor is defined as private and the class is singleton,
        /// the only way to get an instance of the CaplModules class is through the
        /// static property Instance.
        /// </remarks>
        private CaplModules()
        {
            Intrinsics = new Module();
            EventHandlers = new Module();
            Modules = new Dictionary<string, Module>();
        }

        public Module Intrinsics { get; set; }
        public Module EventHandlers { get; set; }
        public Dictionary<string, Module> Modules { get; set; }
        public string SourceFile { get; set; }
    }
}
