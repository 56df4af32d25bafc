/*
 * Describes an installed product by name, version and installation path for binding through
 * Prism's BindableBase. Each setter first returns when the value is unchanged, then hands the
 * field to SetProperty, which stores it and raises PropertyChanged with the property name.
 * ToString joins all three values into one readable line.
 */
namespace Core.Contract.RequirementsChecker
{
    using System;
    using Prism.Mvvm;

    /// <summary>
    ///     Defines the <see cref="Product" />.
    /// </summary>
    public class Product : BindableBase
    {
        /// <summary>
        ///     Gets or sets the InstallationPath.
        /// </summary>
        private string _installationPath;

        /// <summary>
        ///     Gets or sets the Name.
        /// </summary>
        private string _name;

        /// <summary>
        ///     Gets or sets the Version.
        /// </summary>
        private Version _version;

        /// <summary>
        ///     Gets or sets the InstallationPath.
        /// </summary>
        public string InstallationPath
        {
            get => _installationPath;
            set
            {
                // Ordinal check, so a path that differs only in letter case counts as a change and
                // is stored.
                if (string.Equals(_installationPath, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _installationPath, value);
            }
        }

        /// <summary>
        ///     Gets or sets the Name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _name, value);
            }
        }

        /// <summary>
        ///     Gets or sets the Version.
        /// </summary>
        public Version Version
        {
            get => _version;
            set
            {
                // System.Version overloads ==, comparing component by component and handling null;
                // new Version(1, 2) and new Version(1, 2, 0) differ because the first has no build
                // number, so that swap notifies.
                if (_version == value)
                {
                    return;
                }

                SetProperty(ref _version, value);
            }
        }

        /// <summary>
        ///     The ToString.
        /// </summary>
        /// <returns>A <see cref="string" />.</returns>
        public override string ToString()
        {
            // Null values interpolate as empty text; with Name "Tool", Version 1.2 and no path
            // this gives Name: 'Tool', Version: '1.2', InstallationPath: ''.
            return $"{nameof(Name)}: '{Name}', {nameof(Version)}: '{Version}', {nameof(InstallationPath)}: '{InstallationPath}'";
        }
    }
}
