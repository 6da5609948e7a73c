// Stand-in for the update server, which cannot be had. It answers the one call the program makes,
// the SOAP 1.1 operation MigrateDB of http://tempuri.org/, in the form an ASMX service uses.
// When its catalog MELRONIX.sql (copied beside this program) is newer than the date asked about,
// it builds <ftp root>/MelronixDocument/MELRONIX.db from the catalog, sets DbInfo.LastUpdated to
// now, copies its blank picture ProductImage.jpg (the product pictures are not to be had) to each
// ImagePath the catalog names, and answers "File Generated"; otherwise "Up To Date". The answer
// also hands out the FTP host, folder, user and password, under which pyftpdlib serves the same
// root.
//
// Usage: MELRONIXService [listener prefix] [ftp root] [ftp host] [ftp user] [ftp password]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;

namespace MELRONIXService
{
    class Program
    {
        #region Variable Specification
        static readonly XNamespace xnSoap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace xnTempuri = "http://tempuri.org/";
        const string strFtpFolder = "MelronixDocument";
        #endregion

        static void Main(string[] args)
        {
            string strPrefix = args.Length > 0 ? args[0] : "http://localhost:8085/Service1.asmx/";
            string strFtpRoot = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "melronix-ftp");
            string strFtpHost = args.Length > 2 ? args[2] : "ftp://localhost:2121/";
            string strFtpUser = args.Length > 3 ? args[3] : "melronix";
            string strFtpPass = args.Length > 4 ? args[4] : "melronix";
            string strCatalog = Path.Combine(AppContext.BaseDirectory, "MELRONIX.sql");

            HttpListener hlListener = new HttpListener();
            hlListener.Prefixes.Add(strPrefix);
            hlListener.Start();
            Console.WriteLine("MigrateDB at " + strPrefix + ", files under " + strFtpRoot);
            while (true)
            {
                HttpListenerContext hlContext = hlListener.GetContext();
                XElement xeAnswer;
                try
                {
                    XDocument xdRequest = XDocument.Load(hlContext.Request.InputStream);
                    string strDate = xdRequest.Descendants(xnTempuri + "MigrateDB").Elements(xnTempuri + "dtUpdateDate").First().Value;
                    DateTime dtSince = XmlConvert.ToDateTime(strDate, XmlDateTimeSerializationMode.Local);
                    string strStatus = "Up To Date";
                    if (File.GetLastWriteTime(strCatalog) > dtSince)
                    {
                        BuildDatabase(strCatalog, strFtpRoot);
                        strStatus = "File Generated";
                    }
                    Console.WriteLine(DateTime.Now + " MigrateDB(" + strDate + "): " + strStatus);
                    xeAnswer = new XElement(xnTempuri + "MigrateDBResponse",
                        new XElement(xnTempuri + "MigrateDBResult",
                            new[] { strStatus, strFtpHost, strFtpFolder, strFtpUser, strFtpPass }.Select(strValue => new XElement(xnTempuri + "string", strValue))));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(DateTime.Now + " " + ex.Message);
                    hlContext.Response.StatusCode = 500;
                    xeAnswer = new XElement(xnSoap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
                }
                XDocument xdAnswer = new XDocument(new XDeclaration("1.0", "utf-8", null), new XElement(xnSoap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", xnSoap), new XElement(xnSoap + "Body", xeAnswer)));
                byte[] arrAnswer = Encoding.UTF8.GetBytes(xdAnswer.Declaration + xdAnswer.ToString(SaveOptions.DisableFormatting));
                hlContext.Response.ContentType = "text/xml; charset=utf-8";
                hlContext.Response.OutputStream.Write(arrAnswer, 0, arrAnswer.Length);
                hlContext.Response.Close();
            }
        }

        /// <summary>
        /// Builds MELRONIX.db afresh in the FTP folder by running the catalog script, stamps it with
        /// the current time and copies the blank picture to every ImagePath, from "MelronixDocument" on.
        /// </summary>
        static void BuildDatabase(string strCatalog, string strFtpRoot)
        {
            string strFolder = Path.Combine(strFtpRoot, strFtpFolder);
            string strDatabase = Path.Combine(strFolder, "MELRONIX.db");
            Directory.CreateDirectory(strFolder);
            File.Delete(strDatabase);
            SqliteConnectionStringBuilder objBuilder = new SqliteConnectionStringBuilder();
            objBuilder.DataSource = strDatabase;
            objBuilder.Pooling = false;
            using (SqliteConnection objConnection = new SqliteConnection(objBuilder.ToString()))
            {
                objConnection.Open();
                SqliteCommand objCommand = objConnection.CreateCommand();
                objCommand.CommandText = File.ReadAllText(strCatalog);
                objCommand.ExecuteNonQuery();

                objCommand = objConnection.CreateCommand();
                objCommand.CommandText = "UPDATE DbInfo SET LastUpdated = $LastUpdated";
                objCommand.Parameters.AddWithValue("$LastUpdated", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                objCommand.ExecuteNonQuery();

                objCommand = objConnection.CreateCommand();
                objCommand.CommandText = "SELECT DISTINCT ImagePath FROM Product WHERE instr(ImagePath, $Folder) > 0";
                objCommand.Parameters.AddWithValue("$Folder", strFtpFolder);
                using (SqliteDataReader objReader = objCommand.ExecuteReader())
                {
                    while (objReader.Read())
                    {
                        string strImagePath = objReader.GetString(0);
                        string[] arrParts = strImagePath.Substring(strImagePath.IndexOf(strFtpFolder)).Split('/', '\\');
                        string strFile = Path.Combine(strFtpRoot, Path.Combine(arrParts));
                        Directory.CreateDirectory(Path.GetDirectoryName(strFile));
                        File.Copy(Path.Combine(AppContext.BaseDirectory, "ProductImage.jpg"), strFile, true);
                    }
                }
            }
        }
    }
}
