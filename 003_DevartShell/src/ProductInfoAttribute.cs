/*
 * Assembly-level attribute holding product naming settings and deriving a per-user configuration
 * folder from them. ConfigFolderName joins ProductName with whichever of edition, build type,
 * prefix and IDE suffix are non-empty, always in that order and separated by single spaces.
 * ConfigFolderPath places that name inside a constant company folder under the application-data
 * folder.
 */
namespace Devart.Shell
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;

    /// <summary>
    /// AllowMultiple defaults to false, so an assembly can carry at most one instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ProductInfoAttribute : Attribute
    {
        private string _buildType;
        private string _ideSuffix;
        private string _productEdition;
        private string _productName;
        private string _productPrefix;

        public string BuildType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _buildType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _buildType = value;
            }
        }

        public string CompanyName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Constant value; it forms the middle segment of ConfigFolderPath.
                return "Devart";
            }
        }

        public string IdeSuffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ideSuffix;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ideSuffix = value;
            }
        }

        public string ProductEdition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _productEdition;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _productEdition = value;
            }
        }

        public string ProductName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _productName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _productName = value;
            }
        }

        public string ProductPrefix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _productPrefix;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _productPrefix = value;
            }
        }

        public string ConfigFolderPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // For example, with ProductName Tool and ProductEdition Pro the result is the
                // application-data folder, then CompanyName, then "Tool Pro".
                return Path.Combine(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    CompanyName),
                    ConfigFolderName);
            }
        }

        public string ConfigFolderName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // StringBuilder accepts a null ProductName and starts empty, so when the name is
                // unset and another part is set, the result begins with a space.
                var sb = new StringBuilder(ProductName);

                // Empty and null parts are both skipped; for example, Tool, Pro, an empty build
                // type, Beta and a null suffix give "Tool Pro Beta".
                if (!string.IsNullOrEmpty(ProductEdition))
                {
                    sb.Append(" ").Append(ProductEdition);
                }

                if (!string.IsNullOrEmpty(BuildType))
                {
                    sb.Append(" ").Append(BuildType);
                }

                if (!string.IsNullOrEmpty(ProductPrefix))
                {
                    sb.Append(" ").Append(ProductPrefix);
                }

                if (!string.IsNullOrEmpty(IdeSuffix))
                {
                    // The IDE suffix always comes last, so variants of one product for different
                    // IDEs get folder names that differ only at the end.
                    sb.Append(" ").Append(IdeSuffix);
                }

                return sb.ToString();
            }
        }
    }
}
