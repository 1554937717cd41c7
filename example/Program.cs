// The example: a console program that plays the COM client of the connector.
// Usage: Example.exe SERVER_URL [LOGIN PASSWORD [ROLE_ID]]
using System;
using Lanrinix.IxdadorConnector.Classes;
using Lanrinix.IxdadorConnector.Interfaces;

namespace Lanrinix.IxdadorConnector.Example
{
    /// <summary>
    /// Logs in through AutorizationDialog, prints the Document type's tree with its attributes,
    /// objects and values, looks one object up by its Guid and disconnects.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Set by PrintType to the Guid of the first object it lists, in depth-first order,
        /// starting with the Document type's own objects; Main looks this Guid up again once the
        /// whole tree is printed.
        /// </summary>
        private static Guid mFirstObjectGuid = Guid.Empty;

        /// <summary>
        /// Windows Forms needs a single-threaded apartment, and AutorizationDialog shows a form.
        /// </summary>
        [STAThread]
        static int Main(String[] args)
        {
            IAutorizationDialog vDialog = new AutorizationDialog();
            IIxdadorSession vSession;
            // With LOGIN and PASSWORD given, the dialog first tries to connect without showing
            // anything; ROLE_ID is parsed from a fourth argument, and is 0 otherwise. For example,
            // "Example.exe URL user pw" connects with role 0, and Int64.Parse throws
            // FormatException on a non-numeric fourth argument.
            if (args.Length > 2)
                vSession = vDialog.ShowDialogOnFailure(args[0], args[1], args[2], args.Length > 3 ? Int64.Parse(args[3]) : 0);
            else
            {
                // With only SERVER_URL, the URL is put into the dialog's drop-down list and the
                // window opens with empty login and password. args[0] must exist in both branches.
                vDialog.AddPossibleUrl(args[0]);
                vSession = vDialog.ShowDialog(args[0], "", "", 0);
            }
            // Null means the window was closed without a successful connection, and the program
            // exits with code 1.
            if (vSession == null)
            {
                Console.WriteLine("Вход не выполнен.");
                return 1;
            }

            Console.WriteLine("Роль: {0}", vSession.RoleName);
            // The walk starts at the Document type with no indent and recurses into its subtypes.
            PrintType(vSession, vSession.GetObjectMetaInfo(vSession.ObjectTypeGuidDocument), "");

            // Reads back the object remembered during the walk and prints its caption and its
            // type's name.
            IIxdadorObject vObject = vSession.GetObjectByGuid(mFirstObjectGuid);
            Console.WriteLine("По Guid {0}: {1} ({2})", mFirstObjectGuid, vObject.Caption, vObject.MetaInfo.Name);
            vSession.Disconnect();
            return 0;
        }

        /// <summary>
        /// Prints the type, then its attributes, then every object the session returns for the type
        /// with all of that object's values, then each subtype through recursion. All of these are
        /// printed at the given indent plus two spaces.
        /// </summary>
        private static void PrintType(IIxdadorSession aSession, IObjectMetaInfo aType, String anIndent)
        {
            Console.WriteLine("{0}Тип: {1}{2}", anIndent, aType.Name, aType.IsAbstract ? " (абстрактный)" : "");
            for (Int32 i = 0; i < aType.AttributesCount; i++)
            {
                IIxdadorAttribute vAttribute = aType.GetAttibute(i);
                Console.WriteLine("{0}  атрибут: {1} [{2}{3}]", anIndent, vAttribute.Caption, vAttribute.AttributeType,
                    vAttribute.IsMultipleValued ? ", множественный" : "");
            }

            IIxdadorCollection vObjects = aSession.GetObjectsByType(aType);
            // The collection works as a cursor: SetFirst positions it, Eof ends the loop, and Next
            // advances it.
            for (vObjects.SetFirst(); !vObjects.Eof; vObjects.Next())
            {
                IIxdadorObject vObject = vObjects.Current;
                // Only the first object seen anywhere in the recursion is kept, because later
                // objects find the field already set.
                if (mFirstObjectGuid == Guid.Empty)
                    mFirstObjectGuid = vObject.Guid;
                Console.WriteLine("{0}  объект: {1}", anIndent, vObject.Caption);
                // Each attribute yields 0 or more values for the object, and every value gets its
                // own line. An attribute without values prints nothing, and a multiple-valued one
                // repeats its caption once per value.
                for (Int32 i = 0; i < aType.AttributesCount; i++)
                {
                    IIxdadorValues vValues = aType.GetAttibute(i).GetValues(vObject);
                    for (Int32 n = 0; n < vValues.Count; n++)
                        Console.WriteLine("{0}    {1} = {2}", anIndent, vValues.Attribute.Caption, ValueText(vValues, n));
                }
            }

            // The indent grows by two spaces per level: a subtype of Document prints at "  " and a
            // subtype of that subtype at "    ".
            for (Int32 i = 0; i < aType.SubItemsCount; i++)
                PrintType(aSession, aType.SubItems(i), anIndent + "  ");
        }

        /// <summary>
        /// Picks the typed accessor from the attribute type, and any other type falls through to
        /// AsString.
        /// </summary>
        private static String ValueText(IIxdadorValues aValues, Int32 anIndex)
        {
            switch (aValues.Attribute.AttributeType)
            {
                case AttributeTypes.atFile:
                    IIxdadorFile vFile = aValues.AsFile(anIndex);
                    // The declared FileSize and the length of the bytes actually read are printed
                    // side by side, so they can be compared.
                    return String.Format("{0}, {1} байт, прочитано {2} байт", vFile.FileName, vFile.FileSize, vFile.AsBytes().Length);
                case AttributeTypes.atLong:
                    return aValues.AsLong(anIndex).ToString();
                case AttributeTypes.atDouble:
                    return aValues.AsDouble(anIndex).ToString();
                case AttributeTypes.atDateTime:
                    return aValues.AsDateTime(anIndex).ToString();
                case AttributeTypes.atBoolean:
                    return aValues.AsBoolean(anIndex).ToString();
                default:
                    return aValues.AsString(anIndex);
            }
        }
    }
}
