using System;
using System.Data;
using System.Diagnostics;
using System.Windows;
using MelronixComponents;

namespace IxriRel
{
    /// <summary>
    /// Interaction logic for QuotationPreview.xaml
    /// </summary>
    public partial class QuotationPreview : Window
    {
        #region Global Variable
        GlobalModule gcGlobalConfiguration = new GlobalModule();
        BLL_MELRONIXClient.BLL_MELRONIX BLL_MELRONIX;
        /// <summary>
        /// The generated documents, set by the Quotation window before the preview is shown.
        /// </summary>
        public string strCoverPage = string.Empty;
        public string strQuotation = string.Empty;
        public string strSpecification = string.Empty;
        public string strFullQuotationDoc = string.Empty;
        /// <summary>
        /// The saved quotation file the documents were made from.
        /// </summary>
        public string strXMLFile = string.Empty;
        #endregion

        public QuotationPreview()
        {
            InitializeComponent();
            BLL_MELRONIX = new BLL_MELRONIXClient.BLL_MELRONIX(gcGlobalConfiguration.strLoggerPath);
        }

        #region Form Event
        /// <summary>
        /// Lists the four documents, then assembles the full quotation from the cover, quotation
        /// and specification pages in a hidden Word instance, which is quit again afterwards.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DataSet dsSettings = null;
            Microsoft.Office.Interop.Word.Application objWord = null;
            try
            {
                gcGlobalConfiguration.SendLogs("Start of Quotation Preview-Window Load event");
                this.Title = gcGlobalConfiguration.strProjectName + " - Quotation Preview";

                txtCoverPage.Text = strCoverPage;
                txtQuotation.Text = strQuotation;
                txtSpecification.Text = strSpecification;
                txtFullQuotationDoc.Text = strFullQuotationDoc;

                // The settings row gives the name printed in the page header of the full document.
                string strXMLSettings = System.IO.Path.Combine(gcGlobalConfiguration.strMELRONIXLocalRepository + "AddressBook\\") + "Settings.xml";
                dsSettings = BLL_MELRONIX.GetDataSetFromXML(strXMLSettings);

                objWord = new Microsoft.Office.Interop.Word.Application();
                objWord.Visible = false;
                WordDocumentGeneration wordDocumentGeneration = new WordDocumentGeneration();
                wordDocumentGeneration.MakeWholeDocument(objWord, dsSettings.Tables[0], strCoverPage, strQuotation, strSpecification, strFullQuotationDoc);

                gcGlobalConfiguration.SendLogs("End of Quotation Preview-Window Load event");
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
            finally
            {
                if (objWord != null)
                {
                    object objMiss = System.Reflection.Missing.Value;
                    objWord.Quit(ref objMiss, ref objMiss, ref objMiss);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(objWord)) System.Runtime.InteropServices.Marshal.ReleaseComObject(objWord);
                }

                if (dsSettings != null) dsSettings.Dispose();
            }
        }
        #endregion Form Event

        #region Events
        private void butCoverPage_Click(object sender, RoutedEventArgs e)
        {
            OpenDocument(strCoverPage);
        }

        private void butQuotation_Click(object sender, RoutedEventArgs e)
        {
            OpenDocument(strQuotation);
        }

        private void butSpecification_Click(object sender, RoutedEventArgs e)
        {
            OpenDocument(strSpecification);
        }

        private void butFullQuotationDoc_Click(object sender, RoutedEventArgs e)
        {
            OpenDocument(strFullQuotationDoc);
        }
        #endregion Events

        #region Common
        /// <summary>
        /// Opens the document in the program registered for its file type.
        /// </summary>
        private void OpenDocument(string strDocument)
        {
            try
            {
                gcGlobalConfiguration.SendLogs("Open document " + strDocument);
                Process.Start(strDocument);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex, gcGlobalConfiguration.strErrorLoggerPath);
            }
        }
        #endregion Common
    }
}
