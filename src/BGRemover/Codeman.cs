using System;

namespace BGRemover
{
    /// <summary>
    /// Pelmerel code management class.
    /// </summary>
    static class Codeman
    {
        ///////////////////////////////////////////////////////////////////////////////
        // Static Attributes																		//
        ///////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Product number (ignored; always 0).
        /// </summary>
        public static string ProductNumber = "0";

        /// <summary>
        /// Object name (ignored; always BGRemover.Interop).
        /// </summary>
        public static string ObjectName = "BGRemover.Interop";
        /// <summary>
        /// Module name.
        /// </summary>
        public static string ModuleName = "BGRemover";
        /// <summary>
        /// Short application program version which is used in the 'Windows Registry Key'.
        /// </summary>
        public static string VersionShort = "0.0.0";	// Also update the file version in the .RC
        /// <summary>
        /// Full application program version.
        /// </summary>
        public static string VersionLong = "0.0.0.0 (0)";	// Also update the file version in the .RC
        /// <summary>
        /// Short version string for updates.
        /// </summary>
        public static string UpdateVersionShort = "0.0.0"; // The displayed version and the UpdateVersionShort may vary (the update-version cannot contain spaces nor can it different from lower case/upper case... I was too lazy to create a proper update version system... you can only have one version))

        /// <summary>
        /// Shown version, kept apart from UpdateVersionShort, which per its comment may not contain
        /// spaces or case differences; this string can carry text the update version cannot.
        /// </summary>
        public static string DisplayVersionShort = "0.0.0";
        /// <summary>
        /// Long form of the shown version, in the same "a.b.c.d (n)" shape as VersionLong.
        /// </summary>
        public static string DisplayVersionLong = "0.0.0.0 (0)";

        /// <summary>
        /// Windows registry key.
        /// </summary>
        public static string WindowsRegistryKey = "Software\\Pelmerel\\";
        /// <summary>
        /// Windows registry key (without 'Software').
        /// </summary>
        public static string WindowsRegistryKeyNoSoftware = "Pelmerel\\";
        /// <summary>
        /// Application name for resource- and display-usage (ie 'Pelmerel Internet Accelerator').
        /// </summary>
        public static string ApplicationName = "";
        /// <summary>
        /// Application name without any spaces for filenames (ie 'PelmerelInternetAccelerator').
        /// </summary>
        public static string ApplicationNameNoSpace = "";

        public static string ApplicationCompany  = "Pelmerel";

        public static string ApplicationCopyright = "Copyright (C) 2008-2025 Pelmerel Technology GmbH & Co. KG";
    } // Codeman
}
