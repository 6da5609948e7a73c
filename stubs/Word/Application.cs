// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), which is not
// served: the application and its open documents, held in memory.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Carries the Application property, which a class named Application cannot declare itself.
    /// </summary>
    public abstract class _Application
    {
        public Application Application
        {
            get { return (Application)this; }
        }
    }

    /// <summary>
    /// A Word instance. Its documents are kept in the order they were opened or activated; the
    /// last one is the active document.
    /// </summary>
    public class Application : _Application
    {
        private readonly Documents docDocuments;

        public Application()
        {
            docDocuments = new Documents(this);
        }

        public bool Visible { get; set; }

        public WdWindowState WindowState { get; set; }

        public Documents Documents
        {
            get { return docDocuments; }
        }

        /// <summary>
        /// The document opened or activated last; with no document open the index is out of range
        /// and it throws, as Word does.
        /// </summary>
        public Document ActiveDocument
        {
            get { return docDocuments.lstOpen[docDocuments.lstOpen.Count - 1]; }
        }

        /// <summary>
        /// Closes every open document without saving.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (Document document in new List<Document>(docDocuments.lstOpen))
            {
                ((_Document)document).Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            }
        }
    }

    /// <summary>
    /// The open documents of one Application.
    /// </summary>
    public class Documents
    {
        private readonly Application appOwner;
        internal readonly List<Document> lstOpen = new List<Document>();

        internal Documents(Application app)
        {
            appOwner = app;
        }

        /// <summary>
        /// Reads the file named by FileName (a missing file throws) and makes it the active
        /// document. The other arguments are not used.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            Document document = new Document(appOwner, (string)FileName);
            lstOpen.Add(document);
            return document;
        }
    }
}
