/*
 * Declares part of the partial ldclasslibrary class: public fields holding the current login and
 * branch context, plus enums that choose Billsummary output, SMS provider and SMS report code. Any
 * code holding an instance reads and overwrites these fields directly, and nothing shown here sets
 * them, so each keeps its default until assigned.
 */
using System;
using System.Data.OleDb;
using System.Data.Odbc;
using Oracle.ManagedDataAccess;
using Oracle.ManagedDataAccess.Client;
using System.Windows ;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Management;
using Microsoft.VisualBasic.FileIO;

namespace Velmera
{
    public partial class ldclasslibrary
    {

        public string gcBranchid;
        public int gnCloudcomputing;

        public string gcBranchcode;


        public int gnFinancialyear;

        /// <summary>
        /// These sub-branch, region and zonal arrays stay null until assigned, so readers need a
        /// null check before touching Length or indexing.
        /// </summary>
        public string [] gaSubbranchho ;
        public string[] gaSubbranchclient;
        public string[] gaSubbranchcode;
        public string[] gaRegionfilter;
        public string[] gaZonalfilter;
        public string gcOracledmpdir;

        public string gcFinancialyear;

        public int gnHaspidnumber;
        public string gcUserid;

        public string gcPassword;
        private int lnSubhoctr;

        public int gnSubho;
        /// <summary>
        /// Holds DateTime.MinValue until a login date is assigned.
        /// </summary>
        public DateTime gdlogindate;
        public string gcGlobalonMarket;
        public string gcLoginipaddress;

        /// <summary>What Billsummary produces: tnAngleselection takes one of these values.</summary>
        public enum Specifiedoutput { Documentsheet, Bothsheetandsms, Sheetonly, Smsonly }

        /// <summary>tblSetupparameters.nSmsprovider; Nvl(...,0) makes a missing provider Unspecified.</summary>
        public enum SMSProvider { Unspecified, BulsatechLTD, SmartGatewayNpin, SmartGatewayTransactional, SmsSenderInternationalDomestic, Airtel }

        /// <summary>tblClientsmsdetails.nSmsReportcode of the SMS texts that Billsummary reads.</summary>
        public enum SmsReportcode { Leddgernsettlment }
    }
}
