/*
 * Holds fixed Guid values in static read-only fields. Each is parsed from its braced hexadecimal
 * string once, when the class is initialized, so callers share these values instead of parsing
 * text on every use.
 */
using System;

namespace ComInterfaces
{
    /// <summary>
    /// The class is static and internal, so no instance is needed and only code in this assembly
    /// can read the values; a read returns a copy because Guid is a value type.
    /// </summary>
    internal static class InterfaceIds
    {
        public static readonly Guid InterfaceIdOne = new Guid("{22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93}");

        public static readonly Guid InterfaceIdTwo = new Guid("{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");

        public static readonly Guid InterfaceIdThree = new Guid("{25F7E850-FFA1-11D0-B63F-00A0C922E851}");

        public static readonly Guid InterfaceIdFour = new Guid("{EEFA5220-E298-11D0-8F78-00A0C9110057}");

        public static readonly Guid InterfaceIdFive = new Guid("{D78612C7-9962-4B83-95D9-268046DAD23A}");

        public static readonly Guid InterfaceIdSix = new Guid("{6B756468-B215-4468-8EEC-53A50F1E4FED}");

        public static readonly Guid FindResults = new Guid("{EE938E4B-A05F-41CE-AA85-35B9636AD8C5}");

        public static readonly Guid InterfaceIdSeven = new Guid("{FCED07FC-A915-41FC-921C-1CF036D5098E}");

        public static readonly Guid InterfaceIdEight = new Guid("{DAF1E166-7DC0-453A-B77C-511B92EB5704}");

        public static readonly Guid FindObjectResults = new Guid("{CCC0BF73-1F10-4D00-8406-F3172A75A6E0}");

        public static readonly Guid InterfaceIdNine = new Guid("{B40D5583-8019-491C-B9F3-C558019EA512}");

        public static readonly Guid InterfaceIdTen = new Guid("{EDB2F463-F3FA-41F1-A9BF-0B58F27F61B8}");

        public static readonly Guid InterfaceIdEleven = new Guid("{5AA2000E-7B79-405B-BDAC-A42D6C52097F}");

        /// <summary>
        /// The lowercase digits here parse to the same Guid as uppercase ones would, because Guid
        /// parsing ignores case.
        /// </summary>
        public static readonly Guid InterfaceIdTwelve = new Guid("{BA220613-7F54-47fd-8AA0-BCAE606AC35D}");
    }
}
