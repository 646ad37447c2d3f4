/*
 * Builds Oracle SELECT statements over the Market, Compexist and Company tables, runs each through
 * the shared adapter field moDataadapter on the shared connection gcConn, and returns the rows as
 * a DataTable. Both query methods need gcConn to be open already, and they report through
 * gcErrormessage: "99~" plus the row count on success, or "01~" plus a description together with a
 * null return on failure. Closingmarketrate closes gcConn after it fills the table, so another
 * query needs the connection reopened first. CompanyForExchange_Booktype leaves gcConn open after
 * a successful fill and closes it only when an exception is caught. Values from the firm, exchange
 * and book type are put into the SQL text through Sqlquotevalue, while tcMainstring is appended
 * exactly as given. WriteToSqlLog appends a block of diagnostic text about the query and the
 * machine to a log file under the application folder.
 */
namespace Velmera
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Text.RegularExpressions;

	using Oracle.ManagedDataAccess.Client;

	using LDRakshakDll;

	using System.Data;
	using System.Data.SqlClient;
	using System.Reflection;


    public partial class ldclasslibrary
    {

        //Method used to get the Market rate 'Closing Rate' of the scrip 
        //passed to the function.
        public System.Data.DataTable Closingmarketrate(int tndatasessionid, bool tlDerivatives, int tnAngleselection)
        {
            // Starts as an empty string rather than unassigned so that the catch block can always
            // pass it to WriteToErrorLog, even when the failure happens before a query has been
            // built.
            string lcCmd_Str = "";

            System.Data.DataTable lotable;

            // Holds the source line number parsed from the exception stack trace; it stays 0 when
            // the trace carries no ":line" marker.
            int lnErrorline = 0;

            try
            {
                // Precondition: the caller must have opened gcConn already. Without this check the
                // adapter would be handed a closed connection, and the caller gets null with an
                // "01~" message instead.
                if (gcConn.State != System.Data.ConnectionState.Open)
                {
                    gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
                    return null;
                }


                // Rejects a 32-bit process on a 64-bit OS, and closes the connection before
                // returning, so the caller must reopen it before trying again.
                if (System.Environment.Is64BitOperatingSystem == true && System.Environment.Is64BitProcess == false)
                {
                    gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
                    if (gcConn.State == System.Data.ConnectionState.Open)
                    {
                        gcConn.Close();
                    }
                    return null;
                }

                lotable = new System.Data.DataTable();

                // Angle 1 returns one aggregated row per scrip or contract. Any other value
                // returns the raw Market rows, filtered by the current firm number.
                if (tnAngleselection == 1)
                {
                    // Cash query: only rows with Strikeprice 0 are read, and they are collapsed
                    // per Code with no firm filter. Most columns take Max, but the low price and
                    // the 52-week low take Min. For example, two rows for one code with Market 100
                    // and 102 and low prices 95 and 97 give nMarketrate 102 and nLowprice 95.
                    if (tlDerivatives == false)
                    {
                        lcCmd_Str = "Select Market.Code as cScripcode, "
                                        + "      Max(Market.Market) as nMarketrate, "
                                        + "      Max(Market.nPrvcloseprice) as nPrvcloseprice, "
                                        + "      Max(Market.nHighprice) as nHighprice, "
                                        + "      Min(Market.nLowprice) as nLowprice, "
                                        + "      Max(Market.nOpenprice) as nOpenprice, "
                                        + "      Max(Market.nLowercircuitlimit) as nLowercircuitlimit, "
                                        + "      Max(Market.nUppercircuitlimit) as nUppercircuitlimit, "
                                        + "      Max(Market.nNooftrades) as nNooftrades, "
                                        + "      Max(Market.nVolTradedtoday) as nVoltradedtoday, "
                                        + "      Max(Market.nVolquantity) as nVolquantity,"
                                        + "      Max(Market.dLastupdatedate) as dLastupdatedate, "
                                        + "      Min(Market.n52Weeklow) as n52Weeklow, "
                                        + "      Max(Market.n52Weekhigh) as n52Weekhigh "
                                        + "From Market Market "
                                        + "     Where Market.Strikeprice=0 "
                                        + "group by "
                                        + "      Market.Code "
                                        + "Order by "
                                        + "      Market.Code ";
                    }
                    else
                    {
                        // Derivative query: groups by code, strike price, option type and option
                        // method, so each option contract gets its own row. Rows with Strikeprice
                        // 0 are kept here, which the cash branch above excludes.
                        lcCmd_Str = "Select Market.Code as cScripcode,Max(Market.Market) as nMarketrate, "
                                        + "Market.Strikeprice as nStrikeprice,Market.Optiontype as cOptiontype, "
                                        + "Market.nOptmethod as nOptmethod,Max(Market.nPrvcloseprice) as nPrvcloseprice, "
                                        + "Max(Market.nHighprice) as nHighprice,Min(Market.nLowprice) as nLowprice, "
                                        + "Max(Market.nOpenprice) as nOpenprice,Max(Market.nLowercircuitlimit) as nLowercircuitlimit, "
                                        + "Max(Market.nUppercircuitlimit) as nUppercircuitlimit,Max(Market.nNooftrades) as nNooftrades, "
                                        + "Max(Market.nVolTradedtoday) as nVoltradedtoday,Max(Market.nVolquantity) as nVolquantity,"
                                        + "Max(Market.dLastupdatedate) as dLastupdatedate,  "
                                        + "Min(Market.n52Weeklow) as n52Weeklow,Max(Market.n52Weekhigh) as n52Weekhigh "
                                        + "From Market Market group by Market.Code,Market.Strikeprice,Market.Optiontype "
                                        + ",Market.nOptmethod Order by cScripcode,nStrikeprice,cOptiontype,nOptmethod ";
                    }
                }
                else
                {
                    // Non-aggregated cash query: keeps only the current firm's rows that have
                    // option method 0 and strike 0, one output row per matching Market row.
                    if (tlDerivatives == false)
                    {
                        lcCmd_Str = "Select Market.Code as cScripcode,Market.Market as nMarketrate, "
                                        + "Market.nOptmethod as nOptmethod,Market.nPrvcloseprice as nPrvcloseprice, "
                                        + "Market.nHighprice as nHighprice,Market.nLowprice as nLowprice, "
                                        + "Market.nOpenprice as nOpenprice,Market.nLowercircuitlimit as nLowercircuitlimit, "
                                        + "Market.nUppercircuitlimit as nUppercircuitlimit,Market.nNooftrades as nNooftrades, "
                                        + "Market.nVolTradedtoday as nVoltradedtoday,Market.nVolquantity as nVolquantity,"
                                        + "Market.dLastupdatedate as dLastupdatedate,Market.n52WeekLow as n52Weeklow, "
                                        + "Market.n52WeekHigh as n52Weekhigh from Market Market "
                                        + "Where Market.Firmnumber = '" + Sqlquotevalue(this.gcFirmnumber) + "' "
                                        + "and Market.nOptmethod=0 and Market.Strikeprice=0 Order by cScripcode ";


                    }
                    else
                    {
                        // Non-aggregated derivative query: has no strike or option-method filter,
                        // so every Market row of the firm is returned, ordered by scrip code.
                        lcCmd_Str = "Select Market.Code as cScripcode,Market.Market as nMarketrate, "
                                        + "Market.Strikeprice as nStrikeprice,Market.Optiontype as cOptiontype, "
                                        + "Market.nOptmethod as nOptmethod,Market.nPrvcloseprice as nPrvcloseprice, "
                                        + "Market.nHighprice as nHighprice,Market.nLowprice as nLowprice, "
                                        + "Market.nOpenprice as nOpenprice,Market.nLowercircuitlimit as nLowercircuitlimit, "
                                        + "Market.nUppercircuitlimit as nUppercircuitlimit,Market.nNooftrades as nNooftrades, "
                                        + "Market.nVolTradedtoday as nVoltradedtoday,Market.nVolquantity as nVolquantity,"
                                        + "Market.dLastupdatedate as dLastupdatedate,  "
                                        + "Market.n52Weeklow as n52Weeklow,Market.n52Weekhigh as n52Weekhigh "
                                        + "From Market Market Where Market.Firmnumber = '" + Sqlquotevalue(this.gcFirmnumber) + "' "
                                        + "Order by cScripcode ";
                    }


                }

                // moDataadapter is a class field and is replaced on every call, so it always holds
                // the adapter of the most recent query. Because gcConn is already open, Fill runs
                // on that open connection.
                moDataadapter = new OracleDataAdapter(lcCmd_Str, gcConn);
                moDataadapter.Fill(lotable);

                // Success code plus row count: 250 rows produce "99~250", and an empty result
                // produces "99~0", which is still a success.
                gcErrormessage = "99~" +  lotable.Rows.Count.ToString();

                // Closes the connection after a successful fill. Any later query method will fail
                // the open-connection check until gcConn is opened again.
                if (gcConn.State == System.Data.ConnectionState.Open)
                {
                    gcConn.Close();
                }
                return lotable;

            }
            catch (Exception ex)
            {
                lnErrorline = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line") == true)
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
                    {
                        lnErrorline = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
                    }
                }

                // The method name comes from reflection on the running method, so it stays correct
                // if the message text is copied elsewhere. The "01~" prefix is how callers tell
                // this failure apart from the "99~" success.
                gcErrormessage = "01~" + "Error Description : " + ex.Message + Environment.NewLine +
                                            "Method : " + MethodBase.GetCurrentMethod().Name +
                                            "Line : " + lnErrorline;
                // Passes the SQL text that was being run, so the logged entry shows the exact
                // statement that failed. The connection is then closed, just as on success.
                WriteToErrorLog("Closingmarketrate", ex.StackTrace, gcErrormessage, gcFirmnumber, " ", lcCmd_Str);
                if (gcConn.State == System.Data.ConnectionState.Open)
                {
                    gcConn.Close();
                }
                return null;
            }
        }

		/// <summary>
		/// Picks one of many SELECT statements by tnAngleselection, fills a new DataTable from it,
		/// and returns the table, or null on failure. tcMainstring is appended after the WHERE
		/// conditions of most queries, so it must be SQL that continues that clause, such as " and
		/// Compexist.Symbol like 'A%'". If no case matches the angle value, lcCmd_Str stays empty
		/// and that empty text is what the adapter is given.
		/// </summary>
		public System.Data.DataTable CompanyForExchange_Booktype(string tcExchangecode, string tcBooktypecode, int tnFullstkcode, string tcDbfalias , int tnIndexorder, int tnDatasessionid, string tcMainstring, int tnAngleselection)
			{

			System.Data.DataTable lotable = new System.Data.DataTable();

			string lcCmd_Str = string.Empty;

			

			int lnErrorline;

			try
			{
				// Same precondition as in Closingmarketrate: gcConn must already be open.
				if (gcConn.State != System.Data.ConnectionState.Open)
				{
					gcErrormessage = "01~Active Connection not Established. Establish using Initconnection method Active Connection Problem";
					return null;
				}


				if (System.Environment.Is64BitOperatingSystem == true && System.Environment.Is64BitProcess == false)
				{
					gcErrormessage = "01~64 Bit Dll is required to run on 64 bit Operating System.";
					if (gcConn.State == System.Data.ConnectionState.Open)
					{
						gcConn.Close();
					}
					return null;
				}



				// Holds the Stkcode column fragment. It ends with a comma because it is spliced
				// between other columns of a select list.
				string lcStkcode;

				lcStkcode = string.Empty;


				switch (tnAngleselection)
				{
					// The full-versus-truncated Stkcode rule is the same here and in cases 10 and
					// 12. When glOleclass is false, only tnFullstkcode 1 returns the whole code;
					// when it is true, only -2 does. Otherwise Oracle's Substr keeps the first 10
					// characters, so "ABCDEFGHIJKL" comes back as "ABCDEFGHIJ".
					case 1:   //lonormalselect
						if (this.glOleclass == false)
							{

							if (tnFullstkcode == 1)
								{
								lcStkcode = " Compexist.Stkcode as Stkcode, ";
								}
							else
								{
								lcStkcode = " Substr(Compexist.Stkcode,1,10) as Stkcode, ";
								}
							}
						else
							{

							if (tnFullstkcode == -2)
							{
								lcStkcode = " Compexist.Stkcode as Stkcode, ";
							}
							else
							{
								lcStkcode = " Substr(Compexist.Stkcode,1,10) as Stkcode, ";
							}
								


							}


						string lcCompexitTableDetails = string.Empty;
						// Book types FU, YF and FA add contract columns (multiplier, expiry, lot
						// and price ratios, position limits). For any other book type the fragment
						// stays empty, and the select list goes straight from Demat to Category.
						if (tcBooktypecode == "FU" || tcBooktypecode == "YF" || tcBooktypecode == "FA")
							{
							lcCompexitTableDetails = "     Company.Multiplier as Multiplier, " 
											+ "    Company.Instrutyp as Instrutyp, "
											+ "    Company.Expirydate as Expirydate, "
											+ "    Compexist.nScripopenpositionlimit, " 
											+ "    Compexist.nClientopenpositionlimit, "
											+ "    Company.nBaseunit as nBaseunit, "
											+ "    Company.cCashsearchcode as cCashsearchcode, "
											+ "    Company.cUnitofTrading as cUnitofTrading, "
											+ "    Company.cUnitofMeasurement as cUnitofMeasurement, "
											+ "    Company.nGeneralnumerator as nGeneralnumerator, "
											+ "    Company.nGeneraldenominator as nGeneraldenominator, "
											+ "    Company.nTradeablelot as nTradeablelot, "
											+ "    Company.nPricedenominator as nPricedenominator, "
											+ "    Company.nPricenumerator as nPricenumerator, ";
							}


						


							// With both the exchange and the book type empty, only the Company
							// table is read. tcMainstring is appended before Order by here, so it
							// must not carry its own ORDER BY.
							if (tcExchangecode == string.Empty && tcBooktypecode == string.Empty)
							{
									//Only used by InstrumentTypes
									lcCmd_Str = "Select Company.Oowncode as Oowncode, "
														+ "       Company.Fibsacct as Fibsacct "
														+ "from Company Company "
														+ "     Where Company.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
														+ tcMainstring;
											lcCmd_Str = lcCmd_Str + "   Order by Company.Fibsacct ";


							}
							else
							{

									// The general lookup joins Compexist to Company on firm number
									// and Oowncode, and filters by firm, exchange and book type.
									// Because tcMainstring is appended last, it may also add an
									// ORDER BY.
									lcCmd_Str = "Select Compexist.Oowncode, " + lcStkcode
														+ "       Compexist.Symbol as Symbol, "
														+ "       Compexist.Series as Series, "
														+ "       Company.Fibsacct as Fibsacct, "
														+ "       Compexist.Brokshort as Brokshort, "
														+ "       Compexist.Bookshort as Bookshort, "
														+ "       Company.Demat as Demat, " + lcCompexitTableDetails + " "
														+ "       Compexist.Category as Category, "
														+ "       Company.Marklot as Mark_lot "
														+ "From Compexist Compexist,Company Company "
														+ "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
														+ "       and Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' and "
														+ "           Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' and "
														+ "           Compexist.Firmnumber=Company.Firmnumber and "
														+ "           Compexist.Oowncode=Company.Oowncode " + tcMainstring;

							}
						break;


					case 14: //lostrikesearch query 
						 
						// Returns lot and price-ratio columns for the strike search, with the same
						// join and filters as the general lookup but without Stkcode, Symbol or
						// Series.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
													 + "       Compexist.Brokshort as Brokshort, "
													 + "       Compexist.Bookshort as Bookshort, "
													 + "       Company.Marklot as Mark_lot, "
													 + "       Company.Demat as Demat, "
													 + "       Company.cCashsearchcode as cCashsearchcode, " 
													 + "       Company.Multiplier as Multiplier, "
													 + "       Company.cUnitofTrading as cUnitofTrading, "
													 + "       Company.cUnitofMeasurement as cUnitofMeasurement, "
													 + "       Company.nGeneralnumerator as nGeneralnumerator, "
													 + "       Company.nGeneraldenominator as nGeneraldenominator, "
													 + "       Company.nTradeablelot as nTradeablelot, "
													 + "       Company.nBaseunit as nBaseunit, "
													 + "       Company.nPricedenominator as nPricedenominator, "
													 + "       Company.nPricenumerator as nPricenumerator "
													 + "From Compexist Compexist,Company Company "
													 + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
													 + "       and Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' "
													 + "       and Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' "
													 + "       and Compexist.Firmnumber=Company.Firmnumber and "
													 + "       Compexist.Oowncode=Company.Oowncode " + tcMainstring;

						break;
					case 5:   //lo_search


						// A lighter search over the same join that returns only the code, short
						// names, lot size and unit columns.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
										   + "      Compexist.Brokshort as Brokshort, "
										   + "      Compexist.Bookshort as Bookshort, "
										   + "      Company.Marklot as Mark_lot, "
										   + "      Company.cCashsearchcode as cCashsearchcode, "
										   + "      Company.Multiplier as Multiplier, "
										   + "      Company.cUnitofTrading as cUnitoftrading, "
										   + "      Company.cUnitofMeasurement as cUnitofMeasurement, "
										   + "      Company.nBaseunit as nBaseunit "
										   + "From Compexist Compexist,Company Company "
										   + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
										   + "       and Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' "
										   + "       and Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' "
										   + "       and Compexist.Firmnumber=Company.Firmnumber and "
										   + "           Compexist.Oowncode=Company.Oowncode " + tcMainstring;

						break;


                    case 6:   //Instrument Types

                        // Lists every Company row for the firm. This case does not append
                        // tcMainstring, so any extra condition the caller passes is ignored.
                        lcCmd_Str = "Select Company.Oowncode as Oowncode, "
                                            + "       Company.Fibsacct as Fibsacct "
                                            + "from Company Company "
                                            + "     Where Company.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' ";
                        break;



					case 7: //Book Type (Category) ‘ Dropdown

						// Reads Compexist alone with no join, returning only Oowncode for the
						// given firm, exchange and book type.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode "
												+ "From Compexist Compexist "
												+ "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' and "
												+ "           Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' "
												+ "           and Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' "
												+ tcMainstring;

						break;
					case 8: //MarklotQuery


						// Returns the market lot and demat flag per code, using the same join and
						// filters as case 14.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
												+ "       Compexist.Brokshort as Brokshort, "
												+ "       Compexist.Bookshort as Bookshort, "
												+ "       Company.Marklot as Mark_lot, "
												+ "       Company.Demat as Demat "
												+ "From Compexist Compexist,Company Company "
												+ "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
												+ "       and Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' "
												+ "       and Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' "
												+ "       and Compexist.Firmnumber=Company.Firmnumber and "
												+ "       Compexist.Oowncode=Company.Oowncode "  + tcMainstring;




						break;
					case 9:  //Name dropdown


						// No join with Company, so scrips in Compexist are returned even when they
						// have no Company row. The full Stkcode is always returned here.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
												+ "       Compexist.Stkcode as Stkcode, "
												+ "       Compexist.Symbol as Symbol, "
												+ "       Compexist.Series as Series "
												+ "From Compexist Compexist "
												+ "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' and "
												+ "           Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' and "
												+ "           Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' " + tcMainstring;

						break;
					case 10: //blacklist ,limitedNameSearch,Uploadedimagelook,screephone search


						if (this.glOleclass == false)
							{

							if (tnFullstkcode == 1)
								{
								lcStkcode = " Compexist.Stkcode as Stkcode, ";
								}
							else
								{
								lcStkcode = " Substr(Compexist.Stkcode,1,10) as Stkcode, ";
								}
							}
						else
							{

							if (tnFullstkcode == -2)
							{
								lcStkcode = " Compexist.Stkcode as Stkcode, ";
							}
							else
							{
								lcStkcode = " Substr(Compexist.Stkcode,1,10) as Stkcode, ";
							}

							}

                        // Declared inside case 10, but all switch sections share one scope, so
                        // case 12 reuses this variable. Any case that reads it must assign it
                        // first, as case 12 does.
                        string lcnMultiplier = "    Company.Multiplier as Multiplier, "
                                            + "     Company.Instrutyp as Instrutyp, "
                                            + "     Company.Expirydate as Expirydate, "
                                            + "     Company.nBaseunit as nBaseunit, "
                                            + "     Company.cUnitofMeasurement as cUnitofMeasurement, "
                                            + "     Company.cUnitofTrading as cUnitofTrading, "
                                            + "     Company.cCashsearchcode as cCashsearchcode, ";

                        
                        lcCmd_Str = "Select Compexist.Oowncode as Oowncode, " + lcStkcode 
                                            + "       Compexist.Symbol as Symbol, "
                                            + "       Compexist.Series as Series, "
                                            + "       Company.Fibsacct as Fibsacct, "
                                            + "       Compexist.Brokshort as Brokshort, "
                                            + "       Compexist.Bookshort as Bookshort, "
                                            + "       Company.Demat as Demat," + lcnMultiplier
                                            + " Compexist.Category as Category, "
                                            + "       Company.Marklot as Mark_lot "
                                            + "From Compexist Compexist,Company Company "
                                            + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
                                            + "       and Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' and "
                                            + "           Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' and "
                                            + "           Compexist.Firmnumber=Company.Firmnumber and "
                                            + "           Compexist.Oowncode=Company.Oowncode " + tcMainstring;


						break;
					case 11: //blacklist ,limitedNameSearch,Uploadedimagelook,screephone search


						// Has no book type filter: every Compexist row of the firm and exchange
						// that has a matching Company row is returned.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
												+ "       Compexist.Stkcode as Stkcode, "
												+ "       Compexist.Symbol as Symbol, "
												+ "       Compexist.Series as Series, "
												+ "       Compexist.Category as Category "
												+ "From Compexist Compexist,Company Company "
												+ "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
												+ "       and Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' "
												+ "       and Compexist.Firmnumber=Company.Firmnumber "
												+ "       and Compexist.Oowncode=Company.Oowncode " + tcMainstring;
						break;
					case 12: //Screeno search starts

						if (this.glOleclass == false)
							{

							if (tnFullstkcode == 1)
								{
								lcStkcode = " Compexist.Stkcode as Stkcode, ";
								}
							else
								{
								lcStkcode = " Substr(Compexist.Stkcode,1,10) as Stkcode, ";
								}
							}
						else
							{

							if (tnFullstkcode == -2)
							{
								lcStkcode = " Compexist.Stkcode as Stkcode, ";
							}
							else
							{
								lcStkcode = " Substr(Compexist.Stkcode,1,10) as Stkcode, ";
							}
								


							}
						// Case 12 gets a different column set from case 10. It swaps the unit and
						// cash-search columns for the tradeable lot and the numerator/denominator
						// pairs, and adds cCashsearchcode at the end of the select list.
						lcnMultiplier = "Company.Multiplier as Multiplier, "
										+ "    Company.Instrutyp as Instrutyp, "
										+ "    Company.Expirydate as Expirydate, "
										+ "    Company.nTradeablelot as nTradeablelot, "
										+ "    Company.nGeneralnumerator as nGeneralnumerator, "
										+ "    Company.nGeneraldenominator as nGeneraldenominator, "
										+ "    Company.nPricedenominator as nPricedenominator, "
										+ "    Company.nPricenumerator as nPricenumerator, ";




						// Instead of joining Company on firm number, this query compares both
						// tables' Firmnumber to the current firm. The result is the same rows as
						// the join form used by the other cases.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, " + lcStkcode + ""
													+ "      Compexist.Symbol as Symbol, "
													+ "      Compexist.Series as Series, "
													+ "      Company.Fibsacct as Fibsacct, "
													+ "      Compexist.Brokshort as Brokshort, "
													+ "      Compexist.Bookshort as Bookshort, "
													+ "      Company.Demat as Demat," + lcnMultiplier
													+ " Compexist.Category as Category, "
													+ "      Company.Marklot as Mark_lot, "
													+ "      Company.cCashsearchcode as cCashsearchcode "
													+ "From Compexist Compexist,Company Company "
													+ "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
													+ "       and Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' and "
													+ "       Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' "
													+ "       and Compexist.Oowncode=Company.Oowncode "
													+ "       and Company.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' " + tcMainstring;

						break;

					//Screeno search ENDS


					case 13:   //GetBookType
					case 15:  //Getcontracttype_siebel

						// Cases 13 and 15 share this query. The += behaves like = because
						// lcCmd_Str is still empty when this runs. There is no exchange or book
						// type filter, so tcMainstring alone narrows the rows.
						lcCmd_Str += "Select Compexist.Oowncode as Oowncode, "
												  + "       Company.Fibsacct as Fibsacct, "
												  + "       Compexist.Stkcode as Stkcode, "
												  + "       Compexist.Symbol as Symbol, "
												  + "       Compexist.Series as Series, "
												  + "       Compexist.Category as Category, "
												  + "       Company.nBaseunit as nBaseunit "
												  + "From Compexist Compexist,Company Company "
												  + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
												  + "       and Company.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' and "
												  + "       Compexist.Oowncode=Company.Oowncode " + tcMainstring;

						break;
					case 16: //UltraSysmtem

						// Collapses Compexist to one row per Oowncode and keeps the highest
						// Stkcode. tcMainstring comes before the GROUP BY, so it may only add
						// conditions, and it must end with a space or the "group by" text will run
						// into it.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
												 + "      Max(Compexist.Stkcode) as Stkcode "
												 + "From Compexist Compexist "
												 + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' and "
												 + "           Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' " + tcMainstring;
						lcCmd_Str = lcCmd_Str
						+ "group by "
						+ "     Compexist.Oowncode ";
						break;
					case 17: //stoplosslimit

						// Same grouping as case 16, with an added book type filter. The extra " "
						// keeps the filters and tcMainstring apart.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
											  + "      Max(Compexist.Stkcode) as Stkcode "
											  + "From Compexist Compexist "
											  + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' and "
											  + "           Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' and "
											  + "           Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' " 
											  + " " + tcMainstring;
						lcCmd_Str = lcCmd_Str
									+ "group by "
									+ "     Compexist.Oowncode ";
						break;

					case 18: //Stoplossbeforetrade_stk

						// Groups the other way round, one row per Stkcode, and returns the highest
						// Oowncode under the alias cScripcode.
						lcCmd_Str = "Select Compexist.Stkcode as Stkcode, "
												 + "      Max(Compexist.Oowncode) as cScripcode "
												 + "From Compexist Compexist "
												 + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' and "
												 + "           Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' and "
												 + "           Compexist.Bookshort='" + Sqlquotevalue(tcBooktypecode) + "' " 
												 + " " + tcMainstring;
						lcCmd_Str = lcCmd_Str
						+ "group by "
						+ "     Compexist.Stkcode ";
						break;

					case 19: //Stoplossbeforetrade_ws


						// One row per Oowncode with Max over Symbol and Series. This picks a
						// single value where a code has several Compexist rows.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
												  + "      Max(Compexist.Symbol) as Symbol, "
												  + "      Max(Compexist.Series) as Series "
												  + "From Compexist Compexist "
												  + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' and "
												  + "           Compexist.Exchange='" + Sqlquotevalue(tcExchangecode) + "' " + tcMainstring;

						lcCmd_Str = lcCmd_Str
						+ "group by "
						+ "     Compexist.Oowncode ";
						break;
					case 20: //Stoplossbeforetrade_stkTSCDB


						// Uses an explicit inner join and filters only by firm, so the exchange
						// and book type arguments have no effect here. cScripname is the Company
						// Fibsacct value.
						lcCmd_Str = "Select Compexist.Oowncode as Oowncode, "
												  + "      Max(Company.Fibsacct) as cScripname, "
												  + "      Max(Compexist.Symbol) as Symbol, "
												  + "      Max(Compexist.Series) as Series "
												  + "From Compexist Compexist "
												  + "     Inner Join Company Company "
												  + "        On Compexist.Firmnumber=Company.Firmnumber "
												  + "       and Compexist.Oowncode=Company.Oowncode "
												  + "     Where Compexist.Firmnumber='" + Sqlquotevalue(this.gcFirmnumber) + "' "
												  + " " + tcMainstring;
						lcCmd_Str = lcCmd_Str
									   + "group by "
									   + "     Compexist.Oowncode ";
						break;
				}

				// Overwrites the shared adapter field, as Closingmarketrate does.
				moDataadapter = new OracleDataAdapter(lcCmd_Str, gcConn);
				
				moDataadapter.Fill(lotable);
				// Reports the row count, for example "99~0" for an empty result. The connection is
				// left open here, unlike in Closingmarketrate.
				gcErrormessage = "99~" +  lotable.Rows.Count.ToString();
					
				return lotable;

			}
			catch (Exception ex)
			{
				// Parses the line number from the stack trace in the same way as
				// Closingmarketrate, giving 0 when the trace has no line information.
				lnErrorline = 0;
				if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line") == true)
				{
					if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
					{
						lnErrorline = Convert.ToInt32(Regex.Match(ex.StackTrace, @":line (\d+)").Groups[1].Value);
					}
				}

				gcErrormessage = "01~" + "Error Description : " + ex.Message + Environment.NewLine +
												"Method : " + MethodBase.GetCurrentMethod().Name +
												"Line : " + lnErrorline;
				// On failure the connection is closed before logging, so the caller must reopen it
				// before calling again.
				if (gcConn.State == System.Data.ConnectionState.Open)
				{
					gcConn.Close();
				}
				// The user id and login IP address are joined with no separator and passed as a
				// single user field, together with the SQL text that failed.
				WriteToErrorLog("CompanyforExchange_booktype", ex.StackTrace, gcErrormessage, gcFirmnumber, gcUserid + gcLoginipaddress, lcCmd_Str);
				return null;
			}
		}





		/// <summary>
		/// Appends one block of text to Errors\alderiaSqllog.txt under the application base folder.
		/// The block holds the caller's message, title, user, stack trace and SQL, followed by
		/// machine, memory and registry hardware details and a timestamp. Exceptions are not
		/// rethrown; they are only recorded in gcErrormessage.
		/// </summary>
		public void WriteToSqlLog(string tcMessage, string tcStkTrace, string tcTitle, string tcFirmnumber, string tcUserlogin, string tcSqlquery)
		{
			try
			{
				//Create for directory Error log is not there.
				if (!System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\Errors\\"))
				{
					// Creates the Errors folder on first use, so the FileStream below does not
					// fail with a missing directory.
					System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "\\Errors\\");
				}

				// Opening with OpenOrCreate and closing straight away makes sure the log file
				// exists before the append stream below is opened.
				FileStream loFilestream = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "\\Errors\\alderiaSqllog.txt"
				, FileMode.OpenOrCreate, FileAccess.ReadWrite);
				StreamWriter loFilewriter = new StreamWriter(loFilestream);
				loFilewriter.Close();
				loFilestream.Close();


				// systeminformation
				// Runtime information of the current machine where event is triggered.
				string strMachineName = Environment.MachineName;
				// Gathers process and machine data once, before writing, so every line in the
				// block describes the same moment.
				int intNoofProcessors = Environment.ProcessorCount;
				string strWindowsServerInformation = Environment.OSVersion.ToString();
				long lngAmtMemory = Environment.WorkingSet;
				bool shutDownStatus = Environment.HasShutdownStarted;
				string strLogonusername = Environment.UserName;
				// Getting the process details
				long prcWorkingMem = Process.GetCurrentProcess().WorkingSet64;


				//Write log for all the messages
				FileStream loLogstream = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "\\Errors\\alderiaSqllog.txt"
				, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
				// The stream is opened in Append mode with FileShare.ReadWrite, so other handles
				// can read or write the file while this block is written.
				StreamWriter loLogwriter = new StreamWriter(loLogstream);
				loLogwriter.WriteLine("$-------------------------------------- Begin ---------------------------------------------$");
				loLogwriter.WriteLine("Login User  : " + tcUserlogin);
				loLogwriter.WriteLine("Title       : " + tcTitle);
				// The SQL text appears twice: once joined to the message here, and again on its
				// own on the "Sql Query" line.
				loLogwriter.WriteLine("Message     : " + tcMessage + tcSqlquery);
				// The stack trace line is written only when the trace has visible characters; a
				// null, empty or blank trace is skipped.
				if (!string.IsNullOrEmpty(tcStkTrace) && !string.IsNullOrWhiteSpace(tcStkTrace))
				{
					loLogwriter.WriteLine("StackTrace  : " + tcStkTrace);
				}

				loLogwriter.WriteLine("Computer    : " + strMachineName);
				loLogwriter.WriteLine("Processor   : " + intNoofProcessors);
				loLogwriter.WriteLine("OS Version  : " + strWindowsServerInformation);
				// Both memory lines describe the current process's working set: the first from
				// Environment, the second from Process.
				loLogwriter.WriteLine("Memory      : " + lngAmtMemory);
				loLogwriter.WriteLine("Shut down   : " + (shutDownStatus ? "Y" : "N"));
				loLogwriter.WriteLine("Username    : " + strLogonusername);
				loLogwriter.WriteLine("Sql Query   : " + tcSqlquery);
				loLogwriter.WriteLine("Memory      : " + prcWorkingMem.ToString());

				// Hardware identification
				// These information is retrived from Registry.

				// To get the Processor Identification
				Microsoft.Win32.RegistryKey hardwareKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0");
				// Reads the CPU identifier from the first processor's registry key under
				// HKEY_LOCAL_MACHINE.
				object objHardware = hardwareKey.GetValue("Identifier");
				loLogwriter.WriteLine("Processor Identifier : {0}", objHardware);

				// To get the Vendor Identification
				hardwareKey?.Close();
				hardwareKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0");
				object objVendor = hardwareKey.GetValue("VendorIdentifier");
				loLogwriter.WriteLine("Vendor Identifier    : {0}", objVendor);

				// To get the Bios Details
				hardwareKey?.Close();
				hardwareKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\MultiFunctionAdapter\\4");

				// When this adapter key is absent, a single space is logged in place of the BIOS
				// identifier.
				object objBios = (hardwareKey == null ? " " : hardwareKey.GetValue("Identifier"));
				loLogwriter.WriteLine("Bios Status          : {0}", objBios);

				// To get the Bios Date
				hardwareKey?.Close();
				// Reopens the System description key to read the BIOS date value. A value that is
				// not present is passed to WriteLine as null.
				hardwareKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\");
				object objBiosDate = hardwareKey.GetValue("SystemBiosDate");
				loLogwriter.WriteLine("Bios Date            : {0}", objBiosDate);

				// To get Identifier
				hardwareKey?.Close();
				hardwareKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\");
				object objIdentifier = hardwareKey.GetValue("Identifier");
				loLogwriter.WriteLine("System Identifer     : {0}", objIdentifier);
				hardwareKey?.Close();


				// The timestamp is taken at the end, so it marks when the block was finished, in
				// local time and the current culture's format.
				loLogwriter.WriteLine("Date/Time   : " + System.DateTime.Now.ToString());

				loLogwriter.WriteLine("===========================================================================================");
				loLogwriter.Close();
				loLogstream.Close();
			}
			catch (Exception ex)
			{
				string lcerrorline = string.Empty;
				if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, ":line") == true)
				{
					if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, ":line").Index > 0)
					{
						lcerrorline = ex.StackTrace.Substring(ex.StackTrace.IndexOf(":line ", 0) + 6);
					}
				}

				// Errors in logging only set gcErrormessage with the "01~" prefix, so a caller
				// must check that field to learn the log write failed.
				gcErrormessage = "01~" + "Error Description : " + ex.Message + Environment.NewLine +
												"Method : " + MethodBase.GetCurrentMethod().Name +
												"Line No : " + lcerrorline;
			}
		}

		// Doubles single quotes so the value stays inside its SQL string literal.
		private static string Sqlquotevalue(string tcValue)
		{
			// Turns O'Neil into O''Neil, which Oracle reads back as O'Neil inside a quoted
			// literal. A null input returns null, and concatenating null adds nothing, so a null
			// firm number gives Firmnumber=''.
			return tcValue == null ? null : tcValue.Replace("'", "''");
		}
    }
}
