using System;
using lannevik.Types;

namespace lannevik.Generic.Structure
{
    /// <summary>
    /// Create an instance of a known structure
    /// </summary>
    /// <typeparam name="TStructure"></typeparam>
    public class CreateInstance<TStructure>
    {
        /// <summary>
        /// Use the constructor of the calling class to create an instance
        /// </summary>
        /// <param name="InitDefaults">Whether to initlaize public values to defau</param>
        /// <returns></returns>
        public static TStructure Create(bool InitDefaults)
        {
            // Create the instance using the activator
            TStructure obj = (TStructure)Activator.CreateInstance(typeof(TStructure));

            // Initialize all instantiated classes in the structure
            if (InitDefaults)
                Fields.SetPublicDefaults(obj, InitDefaultMode.CreateMissingReferenceTypes);

            return obj;
        }
    }

	public static class CreateInstance
	{
        /// <summary>
        /// Same as Initialize
        /// </summary>
        /// <param name="This"></param>
        public static void HardInitialize(this object This)
        {
            // define public variables to their default classes
            Fields.SetPublicDefaults(This, InitDefaultMode.ForcedOverwriteExisting);
        }

		/// <summary>
		/// Agressively instantaiate variables
		/// </summary>
		/// <param name="This"></param>
		public static void Initialize (this object This)
		{
            // define public variables to their default classes
            Fields.SetPublicDefaults(This, InitDefaultMode.CreateMissingReferenceTypes);
		}

        /// <summary>
        /// Return a copy of the class without the need for a constructor
        /// </summary>
        /// <param name="This"></param>
        /// <returns></returns>
        public static object Clone(this object This)
        {
            // Get a new instance.. because it will not be initialized and only use a constructor if it exists
            dynamic obj = Activator.CreateInstance(This.GetType());

            // Copy the public values
            Fields.CopyPublicValues(This, obj);

            return obj;
        }
	}
}
