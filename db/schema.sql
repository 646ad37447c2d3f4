-- Tables and columns that the library's SQL names, in plain SQL types: character columns
-- (c...) varchar, numbers (n...) numeric, Oracle DATE (d...) timestamp(0).

create table accountaddressdetail (
    ccorraddress1 varchar,
    ccorraddress2 varchar,
    ccorraddress3 varchar,
    ccorrcity varchar,
    ccorrcountry varchar,
    ccorrstate varchar,
    cfirstname varchar,
    city varchar,
    clastname varchar,
    coraefincode varchar,
    csecondname varchar,
    cshortdealername varchar,
    cstdno varchar,
    fax varchar,
    firmnumber varchar,
    mobile varchar,
    ncorrpincode varchar,
    nisdnumber numeric,
    oowncode varchar,
    pangir varchar,
    pincode varchar,
    prefix varchar,
    tel1 varchar,
    tel2 varchar,
    tel3 varchar
);

create table accountbank (
    acnumber varchar,
    csourcebank varchar,
    firmnumber varchar,
    oowncode varchar
);

create table accountgensplit (
    cstatus varchar,
    firmnumber varchar,
    oowncode varchar
);

create table accountgensub (
    clifomarac varchar,
    firmnumber varchar,
    ninternetsoftware numeric,
    oowncode varchar
);

create table actualdel (
    booktype varchar,
    brcode varchar,
    code varchar,
    compcode varchar,
    exchange varchar,
    firmnumber varchar,
    nproductcode numeric,
    nsubproductcode numeric,
    quantity numeric,
    vallan numeric
);

create table billcharges (
    brcode varchar,
    compcode varchar,
    dtoftran timestamp(0),
    exchcode varchar,
    firmnumber varchar,
    market numeric,
    oowncode varchar,
    quantity numeric
);

create table billinclusivecharges (
    brcode varchar,
    cchargecode varchar,
    dtoftran timestamp(0),
    exchcode varchar,
    firmnumber varchar,
    ntotalamount numeric,
    oowncode varchar
);

create table billsum (
    billcamount numeric,
    billdamount numeric,
    billdate timestamp(0),
    billnumber numeric,
    brcode varchar,
    code varchar,
    crmargin numeric,
    drmargin numeric,
    egroup varchar,
    exchcode varchar,
    firmnumber varchar,
    lastnumber numeric,
    nproductcode numeric,
    vallan numeric
);

create table branch (
    active varchar,
    address1 varchar,
    address2 varchar,
    address3 varchar,
    authsign1 varchar,
    authsign2 varchar,
    branchcode varchar,
    branchname varchar,
    branchtype varchar,
    ccitiprintlocation varchar,
    cctclipaddress varchar,
    chdfcprintlocation varchar,
    ciciciprintlocation varchar,
    cidbiprintlocation varchar,
    closedate timestamp(0),
    cmobileno varchar,
    contactperson varchar,
    crocode varchar,
    cscbprintlocation varchar,
    cservicebranch varchar,
    ctclbranchcode varchar,
    ctcldealercode varchar,
    cutiprintlocation varchar,
    defaultcode varchar,
    email varchar,
    firmnumber varchar,
    ftpdir varchar,
    opendate timestamp(0),
    tel1 varchar
);

create table cashrpmain (
    cboowncode varchar,
    firmnumber varchar,
    nfinancialyear numeric
);

create table cldetail (
    active varchar,
    badlasep varchar,
    billprint varchar,
    bround varchar,
    cathoprintbill varchar,
    cathoprintcontract varchar,
    cbsealltaxes varchar,
    cchargestt varchar,
    cclientpaycategory varchar,
    ccontpagebreak varchar,
    ccontractbrokerage varchar,
    cdelexas varchar,
    cderbfbrok varchar,
    cderbroktype varchar,
    cderivativesnetrate4digit varchar,
    cdersbroktype varchar,
    ceconfirmation varchar,
    cenableexchangemarginrules varchar,
    cfoturnbrok varchar,
    chargecf varchar,
    chargedailmarg varchar,
    chargeinterest varchar,
    chargevolmarg varchar,
    cincludemtmmargin varchar,
    cinternettradingclient varchar,
    clasclient varchar,
    code varchar,
    conesidebrokon varchar,
    consbill varchar,
    coptionwriterbrokerage varchar,
    cpayoutstatusquo varchar,
    cportfolio varchar,
    cpostmargintomarginaccount varchar,
    csebimtf varchar,
    cspanextra varchar,
    ctradebreakup varchar,
    cturnbrok varchar,
    delivery varchar,
    dematgrade varchar,
    fii varchar,
    firmnumber varchar,
    graceperiod numeric,
    institute varchar,
    lbtstclient varchar,
    marginsep varchar,
    ncashpercentage numeric,
    ncesstax numeric,
    ncreditinterest numeric,
    nignoreofflineactivity numeric,
    ninstitutionparent numeric,
    nmarginalclient numeric,
    nnriclient numeric,
    ntradingmember numeric,
    oneside varchar,
    oownac varchar,
    oowncode varchar,
    othercharges varchar,
    parent varchar,
    roundamt numeric,
    scripbill varchar,
    servicetax varchar,
    stampcharges varchar,
    turnovertax varchar,
    warehousing varchar
);

create table cldp (
    cfirmbenificiary varchar,
    code varchar,
    cpowerofattorney varchar,
    dpcode varchar,
    firmnumber varchar,
    oowncode varchar
);

create table clientbank (
    bankaccountnumber varchar,
    bankaccounttype varchar,
    bankbranchcode varchar,
    bankcode varchar,
    bankname varchar,
    broktransactionno varchar,
    cchequeprintname varchar,
    cdefaultmode varchar,
    cifsccode varchar,
    cmicrbankcode varchar,
    cnachumrn varchar,
    cpowerofattorney varchar,
    cupiid varchar,
    cwmsflag varchar,
    firmnumber varchar,
    nproductcode numeric,
    oowncode varchar
);

create table collateral (
    collateralremarks varchar,
    collvalue numeric,
    colrecdate timestamp(0),
    cscripcode varchar,
    egroup varchar,
    estvalue numeric,
    exchcode varchar,
    expirydate timestamp(0),
    firmnumber varchar,
    instdate timestamp(0),
    instnumber varchar,
    instrumenttype varchar,
    issuebank varchar,
    ncoltype numeric,
    nhaircut numeric,
    nquantity numeric,
    oowncode varchar
);

create table company (
    bonus1 numeric,
    bonus2 numeric,
    bookdate timestamp(0),
    canalystcode varchar,
    category varchar,
    cbloombergcode varchar,
    cbondscrip varchar,
    ccashsearchcode varchar,
    ccusipcode varchar,
    cnbfceligible varchar,
    code varchar,
    corporateaction varchar,
    creuterscode varchar,
    cseedolcode varchar,
    cunitofmeasurement varchar,
    cunitoftrading varchar,
    cut_date timestamp(0),
    demat varchar,
    dividend varchar,
    expirydate timestamp(0),
    facevalue numeric,
    fibsacct varchar,
    firmnumber varchar,
    foperiod varchar,
    instrutyp varchar,
    marklot numeric,
    multiplier numeric,
    nbaseunit numeric,
    ngeneraldenominator numeric,
    ngeneralnumerator numeric,
    nhaircut numeric,
    nissuesize numeric,
    nnbfcratio numeric,
    npricedenominator numeric,
    npricenumerator numeric,
    nsectorcode numeric,
    ntradeablelot numeric,
    nvalfactor numeric,
    oowncode varchar,
    premium numeric,
    rate numeric,
    recorddate timestamp(0),
    right1 numeric,
    right2 numeric
);

create table compcomb (
    code varchar,
    exchcode varchar,
    firmnumber varchar,
    markettype varchar,
    series varchar,
    stkcode varchar,
    symbol varchar
);

create table compexist (
    bookshort varchar,
    brokshort varchar,
    category varchar,
    exchange varchar,
    firmnumber varchar,
    nclientopenpositionlimit numeric,
    nscripopenpositionlimit numeric,
    oowncode varchar,
    series varchar,
    stkcode varchar,
    symbol varchar
);

create table dealer (
    fibsacct varchar,
    firmnumber varchar,
    oowncode varchar
);

create table demat (
    brcode varchar,
    clientocode varchar,
    compcode varchar,
    demat varchar,
    dirclint varchar,
    dpcode varchar,
    dpid varchar,
    dtoftran timestamp(0),
    egroup varchar,
    exchcode varchar,
    firmnumber varchar,
    givdepository varchar,
    givqty numeric,
    isincode varchar,
    newtransaction numeric,
    noriginatedfrom numeric,
    pooltopool varchar,
    recdepository varchar,
    recqty numeric,
    serial numeric,
    transferdate timestamp(0),
    transferflag varchar,
    trfegroup varchar,
    trfvallan numeric,
    vallan numeric
);

create table exchange (
    code varchar,
    codetype varchar,
    csegmentpermitted varchar,
    exchange varchar,
    firmnumber varchar,
    npreference numeric,
    operation varchar,
    wapoperation varchar
);

create table exgroup (
    booktype varchar,
    cdslbook varchar,
    code varchar,
    demprint varchar,
    downcode varchar,
    equider varchar,
    firmnumber varchar,
    groupcode varchar
);

create table family (
    fibsacct varchar,
    firmnumber varchar,
    oowncode varchar
);

create table focbill (
    brcode varchar,
    firmnumber varchar,
    oowncode varchar
);

create table fodbill (
    brcode varchar,
    firmnumber varchar,
    oowncode varchar
);

create table intmkshort (
    firmnumber varchar,
    oowncode varchar
);

create table isin (
    firmnumber varchar,
    isincode varchar,
    isindefault varchar,
    oowncode varchar
);

create table ldfibs (
    brcode varchar,
    ccurdealercode varchar,
    cintroducercode varchar,
    code varchar,
    crelationshipcode varchar,
    crestrict varchar,
    cteamleader varchar,
    ctermcode varchar,
    dealercode varchar,
    family varchar,
    fibsacct varchar,
    fibstype varchar,
    firmnumber varchar,
    groupcode varchar,
    nstockexchange numeric,
    oowncode varchar,
    subcode varchar,
    subfamily varchar
);

create table ledger (
    bankreco numeric,
    booktype varchar,
    branchcode varchar,
    camount numeric,
    damount numeric,
    dtoftran timestamp(0),
    exchange varchar,
    firmnumber varchar,
    nfinancialyear numeric,
    nproductcode numeric,
    oowncode varchar,
    special varchar,
    vallan numeric,
    voucher varchar
);

create table market (
    code varchar,
    dlastupdatedate timestamp(0),
    firmnumber varchar,
    market numeric,
    n52weekhigh numeric,
    n52weeklow numeric,
    nhighprice numeric,
    nlowercircuitlimit numeric,
    nlowprice numeric,
    nnooftrades numeric,
    nopenprice numeric,
    noptmethod numeric,
    nprvcloseprice numeric,
    nuppercircuitlimit numeric,
    nvolquantity numeric,
    nvoltradedtoday numeric,
    optiontype varchar,
    strikeprice numeric
);

create table markethistory (
    code varchar,
    dtoftran timestamp(0),
    firmnumber varchar,
    market numeric
);

create table sauda (
    brcode varchar,
    brokpercontract numeric,
    buysell varchar,
    compcode varchar,
    dtoftran timestamp(0),
    egroup varchar,
    exchcode varchar,
    final_rat1 numeric,
    firmnumber varchar,
    market numeric,
    oldrate numeric,
    oowncode varchar,
    orignalno numeric,
    parentbroker varchar,
    quantity numeric,
    saudatype varchar,
    transaction numeric,
    vallan numeric
);

-- Derivatives trades: the cash trade columns and the value brokerage.
create table fosauda (like sauda, nvaluebrokerage numeric);

create table settle (
    billprocessed varchar,
    cclearbooktype varchar,
    cclearbooktypecode varchar,
    cclearexchcode varchar,
    cl_date timestamp(0),
    contractprocessed varchar,
    exchcode varchar,
    firmnumber varchar,
    groupcode varchar,
    groupname varchar,
    n6a7abatchno numeric,
    nclearvallan numeric,
    nclichnbatchno numeric,
    ncpdealbatchno numeric,
    notrbatchno numeric,
    op_date timestamp(0),
    payauto varchar,
    payin_date_f timestamp(0),
    payin_date_s timestamp(0),
    payout_date_f timestamp(0),
    payout_date_s timestamp(0),
    setasdefault varchar,
    settlevallan numeric,
    setvallan1 numeric,
    setvallan2 numeric,
    setvallan3 numeric,
    setvallan4 numeric,
    setvallan5 numeric,
    vallan numeric
);

create table shrinout (
    firmnumber varchar,
    givecode varchar,
    reccode varchar
);

create table spanbreak (
    firmnumber varchar,
    oowncode varchar
);

create table subfamily (
    fibsacct varchar,
    firmnumber varchar,
    oowncode varchar
);

create table tblareamanager (
    careamanagercode varchar,
    careamanagername varchar,
    cfirmnumber varchar,
    cregionalmanagercode varchar
);

create table tblbenmaster (
    cbendpcode varchar,
    cbendpid varchar,
    cdescription varchar,
    cfirmnumber varchar,
    cmarginaccount varchar,
    csegment varchar,
    ncmaccount numeric,
    nnbfcapprovedscrips numeric,
    nproductcode numeric
);

create table tblbillsum (
    billcamount numeric,
    billdamount numeric,
    billdate timestamp(0),
    billnumber numeric,
    brcode varchar,
    cbooktype varchar,
    cbooktypecode varchar,
    cclientcode varchar,
    cexchcode varchar,
    cfax varchar,
    cmobile varchar,
    crmargin numeric,
    cstdno varchar,
    ctelephone1 varchar,
    ctelephone2 varchar,
    ctelephone3 varchar,
    drmargin numeric,
    dsettlepaydate timestamp(0),
    fibsacct varchar,
    nisdno numeric,
    nproductcode numeric,
    nsettlement numeric,
    oowncode varchar
);

create table tblbooktypelookup (
    cdownloadcode varchar,
    cequider varchar,
    cgroupcode varchar,
    cgroupname varchar
);

create table tblbranchlimit (
    cbranchcode varchar,
    cfirmnumber varchar,
    ncreditupto numeric,
    ncrnetavailablemargin numeric,
    ndebitupto numeric,
    ndrnetavailablemargin numeric,
    nproductcode numeric
);

create table tblbranchmanager (
    careamanagercode varchar,
    cbranchmanagercode varchar,
    cbranchmanagername varchar,
    cfirmnumber varchar
);

create table tblclientaccess (
    cadddetails varchar,
    cclientcode varchar,
    cdeletedetails varchar,
    ceditdetails varchar,
    cfirmnumber varchar,
    coperator varchar,
    cviewdetails varchar
);

create table tblclientsmsdetails (
    cclientcode varchar,
    cfirmnumber varchar,
    cindicator varchar,
    csendsms varchar,
    nsmsreportcode numeric,
    nvalue numeric
);

create table tblclientuccdetail (
    ddateofbirth timestamp(0),
    cclientcode varchar,
    cfirmnumber varchar,
    cuccclientcategory varchar
);

create table tblclusterhead (
    cbranchmanagercode varchar,
    cclusterheadcode varchar,
    cclusterheadname varchar,
    cfirmnumber varchar
);

create table tbldemtableentry (
    cclientcode varchar,
    cfirmnumber varchar
);

create table tbldigitalreports (
    cclientcode varchar,
    cfirmnumber varchar,
    nbouncestatus numeric,
    nstatus numeric
);

create table tblexchangeparameters (
    callowcustodianmarkup varchar,
    cauthorizedsignatory1 varchar,
    cauthorizedsignatory2 varchar,
    cauthorizedsignatory3 varchar,
    cauthorizedsignatory4 varchar,
    cautocreatescrip varchar,
    cautocreateseries varchar,
    cbadlaonrealized varchar,
    cbookequalbrokerage varchar,
    cbrokerageservtaxincl varchar,
    ccarryforwardtaxes varchar,
    ccbldpid varchar,
    ccdslclearingmemberid varchar,
    ccdsldpcode varchar,
    ccdsldpid varchar,
    ccdslprincipalaccount varchar,
    cclublevel varchar,
    cclubtrade varchar,
    ccompliancecontact varchar,
    ccomplianceemailid varchar,
    ccomplianceofficer varchar,
    ccontractbillcombine varchar,
    cdirector1 varchar,
    cdirector2 varchar,
    cdirector3 varchar,
    cdirector4 varchar,
    cdirector5 varchar,
    cearlypayinaccountnumber varchar,
    cenableaddition varchar,
    cexchangecode varchar,
    cexchangeemailid varchar,
    cfayear varchar,
    cfirmnumber varchar,
    cfmcmembership varchar,
    cfuturesclearingcode varchar,
    cglobalmarginseperate varchar,
    cignorebillcharges varchar,
    cignoretaxesoncloseout varchar,
    cinternalterminal varchar,
    cmainmember varchar,
    cmapinid varchar,
    cmembershipcode varchar,
    cnsdlclientid varchar,
    cnsdlcmbpid varchar,
    cnsdldpcode varchar,
    coddlotdelcharge varchar,
    coperation varchar,
    cotherchargesinrs varchar,
    cothercmbpid varchar,
    cotherheader varchar,
    cparentbrokerclubtrade varchar,
    cpcmid varchar,
    cprintbalance varchar,
    creinitializedbill varchar,
    creinitializedcontracton varchar,
    croundofftax varchar,
    csebiregistrationnumber varchar,
    cservicetaxheader varchar,
    cservicetaxregistrationnumber varchar,
    cslbmcdslpoolaccount varchar,
    cslbmcmbpid varchar,
    cslbmearlypayinaccnumber varchar,
    csqoffctclterminalid varchar,
    cstampchargesinrs varchar,
    cstampheader varchar,
    cstampon varchar,
    csttcashdelheader varchar,
    csttcashjobheader varchar,
    csttderjobheader varchar,
    cstteqorientedheader varchar,
    csttoptjobheader varchar,
    csttrightsorientedheader varchar,
    ctaxesonmarketrate varchar,
    ctochargeonstkprem varchar,
    ctochargesinrs varchar,
    ctradingmemberexist varchar,
    cturnoverdeltaxheader varchar,
    cturnoverjobtaxheader varchar,
    cvatheader varchar,
    nagrifuturescharges numeric,
    nbatid numeric,
    nbonddeliverystampcharges numeric,
    nbonddeliverystampocharges numeric,
    nbondjobstampcharges numeric,
    nbondjobstampocharges numeric,
    ncesscharges numeric,
    ncmtmindicator numeric,
    ndeliverystampcharges numeric,
    ndeliverystampocharges numeric,
    ndeliveryturnovertax numeric,
    nderivativesothercharges numeric,
    nderivativesstampcharges numeric,
    nfuturescharges numeric,
    nfuturesowncharges numeric,
    njobbingturnovertax numeric,
    njobstampcharges numeric,
    njobstampocharges numeric,
    nkkcesscharges numeric,
    noptionsstampcharges numeric,
    nopttot numeric,
    nothercharges numeric,
    npreftouse numeric,
    nservicetax numeric,
    nservtaxonothers numeric,
    nservtaxonturn numeric,
    nstteqoriented numeric,
    nsttexcashdel numeric,
    nsttexcashjob numeric,
    nsttexfutjob numeric,
    nsttexoptjob numeric,
    nsttrightsoriented numeric,
    ntminus numeric,
    nvatcharges numeric
);

-- The maker-checker copy: changes waiting for approval until dVerifieddate is set.
create table tblexchangeparameterschqrmkr (like tblexchangeparameters, dverifieddate timestamp(0));

create table tblfamilyactivate (
    cactivation varchar,
    cexchange varchar,
    cfamilycode varchar,
    cfirmnumber varchar,
    csegment varchar,
    dagreementdate timestamp(0),
    dclosuredate timestamp(0)
);

create table tblfintable (
    cbranchcode varchar,
    cclientcode varchar,
    cfirmnumber varchar
);

create table tblfirmbehaviour (
    cfirmnumber varchar,
    chostname varchar,
    chostname1 varchar,
    cloginpassword varchar,
    cloginpassword1 varchar,
    cloginuser varchar,
    cloginuser1 varchar,
    nportnumber numeric,
    nportnumber1 numeric
);

create table tblfirmcreation (
    caddress1 varchar,
    caddress2 varchar,
    caddress3 varchar,
    cbackupreminder varchar,
    ccompliancecontact varchar,
    ccomplianceemailid varchar,
    ccomplianceofficer varchar,
    cconnection varchar,
    ccustemailid varchar,
    ccusttelnumber varchar,
    cdatadirectory varchar,
    cdatadrive varchar,
    cdatasourcename varchar,
    cdatastore varchar,
    cemailid varchar,
    cendfinancialyear varchar,
    cfaxnumber varchar,
    cfirmcode varchar,
    cfirmname varchar,
    cregaddress1 varchar,
    cregaddress2 varchar,
    cregaddress3 varchar,
    cshortname varchar,
    cstartfinancialyear varchar,
    ctechemailid varchar,
    ctechtelnumber varchar,
    ctelephonenumber varchar,
    cuserfirmcode varchar,
    nclientlevel varchar,
    ncommodity varchar,
    nignoremasterpickup varchar,
    nignoreriskbeneficiary varchar,
    nignoreriskfinancial varchar,
    nignorerisktrade varchar,
    nignoreterminalpickup varchar,
    nnbfcfirm varchar
);

create table tblfirmoper (
    cfirmnumber varchar,
    coperator varchar,
    crestrict varchar
);

create table tbliebranch (
    caccountcodeprefix varchar,
    callowldlogin varchar,
    cbiosvendor varchar,
    cbiosversion varchar,
    cbranchcode varchar,
    ccomputername varchar,
    cdnsserveripaddress varchar,
    cfileextension varchar,
    cfirmnumber varchar,
    cfloppydriveno varchar,
    cipaddress varchar,
    cipcheck varchar,
    clogincreatedby varchar,
    cmacaddress varchar,
    cmainboardname varchar,
    cmainboardserialno varchar,
    cmainboardversion varchar,
    cmotherboardmanufacturer varchar,
    cnetworkcarddescription varchar,
    coperator varchar,
    cvpnlogin varchar,
    dbiosdate timestamp(0),
    ncdrompresent numeric,
    ncrossdealer numeric,
    ncurdealer numeric,
    ndealer numeric,
    ndrivecapacity numeric,
    nfamily numeric,
    nintroducer numeric,
    nlargediskspace numeric,
    nlddiet numeric,
    nlogicaldrivecapacity numeric,
    nmemorysize numeric,
    nosbuild numeric,
    nostype numeric,
    nosversion numeric,
    nprocessid numeric,
    nprocessorspeed numeric,
    nrelationshipcode numeric,
    nsubfamily numeric,
    nsubho numeric,
    nteamleader numeric
);

create table tbliebrok (
    cbrokcode varchar,
    cbrokstring varchar,
    cbrokyesno varchar,
    cfirmnumber varchar,
    coperator varchar
);

create table tblintroducer (
    cfirmnumber varchar,
    cintroducercode varchar,
    cintroducername varchar
);

create table tblledbal (
    cclientcode varchar,
    nledbalance numeric
);

create table tblledexchbal (
    cclientcode varchar,
    cexchcode varchar,
    nledbalance numeric
);

create table tblledger (
    camount numeric,
    cbooktypecode varchar,
    cexchcode varchar,
    damount numeric,
    nproductcode numeric,
    nsettlement numeric,
    oowncode varchar
);

create table tbllockdetails (
    dcashbankreceiptentry timestamp(0),
    dcashbankfinancialentry timestamp(0),
    djournalentry timestamp(0),
    cbillfile varchar,
    cbooktypecode varchar,
    cdailymarginfile varchar,
    cdematiofile varchar,
    cexchange varchar,
    cfinancialposting varchar,
    cfirmnumber varchar,
    chavalafile varchar,
    cnodeliveryfile varchar,
    csaudafile varchar,
    cshareiofile varchar,
    cvolatilityfile varchar,
    nvallan numeric
);

create table tblnationalhead (
    cfirmnumber varchar,
    cnationalheadcode varchar,
    cnationalheadname varchar
);

create table tbloptionaccess (
    cfirmnumber varchar,
    clogincomputer varchar,
    cmenulevelname varchar,
    cmenuname varchar,
    coperator varchar,
    naccessedfrom numeric,
    naspuniqueid numeric
);

create table tblproduct (
    cfirmnumber varchar,
    cproductdescription varchar,
    nproductcode numeric
);

create table tblregionalhead (
    cfirmnumber varchar,
    cnationalhead varchar,
    cregionalheadcode varchar,
    cregionalheadname varchar
);

create table tblregionalmanager (
    cfirmnumber varchar,
    cregionalhead varchar,
    cregionalmanagercode varchar,
    cregionalmanagername varchar
);

create table tblregionmaster (
    cfirmnumber varchar,
    crocode varchar,
    croname varchar,
    czocode varchar
);

create table tblrelationship (
    cfirmnumber varchar,
    crelationshipcode varchar,
    crelationshipname varchar,
    cteammanagercode varchar
);

create table tblrkholidaymaster (
    dholiday timestamp(0)
);

create table tblrkmarket (
    cexchcode varchar,
    cscripcode varchar,
    cscripseries varchar,
    dexpirydate timestamp(0),
    dtransactiondate timestamp(0),
    nstrikeprice numeric,
    nclosingrate numeric,
    nprvcloseprice numeric,
    nhighprice numeric,
    nlowprice numeric,
    nopenprice numeric,
    nvoltradedtoday numeric
);

create table tblrkscrip (
    cexchcode varchar,
    cscripcode varchar,
    cscripname varchar,
    cscripseries varchar
);

create table tblrksofbehaviour (
    npickupnserate numeric
);

create table tblsaudatable (
    cclientcode varchar,
    cfirmnumber varchar
);

create table tblscannedimage (
    cfirmnumber varchar,
    cclientcode varchar,
    cfilename varchar,
    pscannedimage bytea
);

create table tblscripchgexcept (
    cchargecode varchar,
    cexchcode varchar,
    cfirmnumber varchar,
    cscripcode varchar,
    denddate timestamp(0),
    dstartdate timestamp(0)
);


create table tblsetupparameters (
    callowspecialjv varchar,
    casiancursegmentaccount varchar,
    casianfosegmentaccount varchar,
    casiansegmentaccount varchar,
    caspemail varchar,
    cbackupdrive varchar,
    cbillabove10000 varchar,
    cbranchcode varchar,
    cchangemasteracctposting varchar,
    cchequepath varchar,
    ccinnumber varchar,
    ccity varchar,
    ccontractbillheader varchar,
    ccontractgenerationatend varchar,
    ccountryname varchar,
    cdelrequestendtime varchar,
    cdemstatement1 varchar,
    cdemstatement2 varchar,
    cdemstatement3 varchar,
    cdemstatement4 varchar,
    cdmarksame varchar,
    cdosprintout varchar,
    cdotexkracompanycode varchar,
    cemailid varchar,
    cempcode varchar,
    cexcludeauction varchar,
    cfayear varchar,
    cficode varchar,
    cfinstatement1 varchar,
    cfinstatement2 varchar,
    cfinstatement3 varchar,
    cfinstatement4 varchar,
    cfinstatement5 varchar,
    cfinstatement6 varchar,
    cfinstatement7 varchar,
    cfinstatement8 varchar,
    cfirmnumber varchar,
    chdfcepay varchar,
    chelpon varchar,
    chyperthreadedmode varchar,
    cignorepanverification varchar,
    cignoreprodr varchar,
    cinstitutionbrokercode varchar,
    cipvorgcode varchar,
    cjurisdiction varchar,
    ckracompanycode varchar,
    clastpage varchar,
    cldcdslbackoffice varchar,
    cldnsdlbackoffice varchar,
    cmaintainscripwisecharges varchar,
    cmarginacrosscompanies varchar,
    cmarstatement1 varchar,
    cmarstatement2 varchar,
    cmarstatement3 varchar,
    cmarstatement4 varchar,
    cmarstatement5 varchar,
    cneftpath varchar,
    cnewversion varchar,
    cnfdendtime varchar,
    cnfdstarttime varchar,
    cnsdlkracompanycode varchar,
    comgeobrokeracronym varchar,
    comgeomachineid varchar,
    cpangir varchar,
    cpartnershipfirm varchar,
    cpathforcams varchar,
    cpledgerequestendtime varchar,
    cpledgerequeststarttime varchar,
    cpoastockacrosscompanies varchar,
    cproductseperatebrokerage varchar,
    cprt80132 varchar,
    cregioncode varchar,
    croundoffnetamount varchar,
    crundate varchar,
    cruntime varchar,
    cspecial varchar,
    cstppathforderft varchar,
    cstppathfordernsdl varchar,
    cstppathfordernseit varchar,
    cstppathforft varchar,
    cstppathfornsdl varchar,
    cstppathfornseit varchar,
    cstppathforomgeocash varchar,
    cstppathforomgeoder varchar,
    ctradetimeprint varchar,
    ctransferpath varchar,
    cturnoverbrokjv varchar,
    cwebsite varchar,
    dfinancialenddate timestamp(0),
    dfinancialstartdate varchar,
    dglobalenddate varchar,
    dglobalstartdate varchar,
    dldenddate varchar,
    dldstartdate varchar,
    nallowmultilogin numeric,
    nallowsinglesession varchar,
    nallowsinglesignon numeric,
    nnbfcbreakupvalue numeric,
    nnbfcclientlimit varchar,
    nnbfcminimumbalance varchar,
    nnbfcnetworth numeric,
    nsebimtfnetworth numeric,
    nsmsprovider varchar
);

-- The maker-checker copy of the setup parameters.
create table tblsetupparameterchkrmkr (like tblsetupparameters);

create table tblslipbook (
    cbooktype varchar,
    cexchcode varchar,
    cfirmnumber varchar,
    cprefix varchar,
    cslipbook varchar,
    nbooknumber numeric,
    nendslipnumber numeric,
    nentriesallowed numeric,
    nstartslipnumber numeric,
    ntotalpages numeric,
    nused numeric
);

create table tblsmsmessagelookup (
    cfootersmsmessage varchar,
    cheadersmsmessage varchar,
    csmsmessage varchar,
    nreportcode numeric
);

create table tblsubbranch (
    callowldlogin varchar,
    cbranchcode varchar,
    cfirmnumber varchar,
    coperator varchar
);

create table tblsubcodes (
    caccountcode varchar,
    callowldlogin varchar,
    cfirmnumber varchar,
    coperator varchar
);

create table tblteamleader (
    cfirmnumber varchar,
    cteamleadercode varchar,
    cteamleadername varchar
);

create table tblteammanager (
    cclusterheadcode varchar,
    cfirmnumber varchar,
    cteammanagercode varchar,
    cteammanagername varchar
);

create table tbltempclientcode (
    cclientcode varchar
);

create table tbltempoperationstatistics (
    coperationname varchar,
    nopercode numeric
);

create table tbltmpbranch (
    cbranchcode varchar
);

create table tbltmpnorbranch (
    cbranchcode varchar
);

create table tbltmpnorrocode (
    crocode varchar
);

create table tbltmprocode (
    crocode varchar
);

create table tbluserimportfilesstat (
    cbooktypecode varchar,
    cexchcode varchar,
    cfilename varchar,
    cfiletype varchar,
    cmachineip varchar,
    cmodulename varchar,
    cusername varchar,
    dfiledate timestamp(0),
    dtransactiondate timestamp(0),
    nfailure numeric,
    nlengthoffile numeric,
    nsettlement numeric,
    nsuccess numeric,
    ntotalrecords numeric
);

create table tblusprofile (
    cfinancialstatement varchar,
    cfirmnumber varchar,
    cglobalonmarket varchar,
    cglobalosonly varchar,
    cignoredecimal varchar,
    coperator varchar,
    cprtrunbal varchar,
    creportorder varchar
);

create table tblzonalmaster (
    cfirmnumber varchar,
    czocode varchar,
    czoname varchar
);

create table tbldpmaster (
    cdepository varchar,
    cfirmnumber varchar,
    cdpcode varchar
);

create table cashorderdetails (
    cordernumber varchar,
    cordertime varchar,
    ctradenumber varchar,
    ctradetime varchar,
    cfirmnumber varchar,
    ntransactionno numeric
);

-- Derivatives order details: the same columns as the cash ones.
create table foorderdetails (like cashorderdetails);

create table contract (
    contract numeric,
    firmnumber varchar,
    exchange varchar,
    vallan numeric,
    egroup varchar,
    code varchar,
    contractdate timestamp(0),
    nproductcode numeric
);

create table tblvarmargindetails (
    cfirmnumber varchar,
    cclientcode varchar
);

create table directclient (
    fibsacct varchar,
    firmnumber varchar,
    oowncode varchar
);

create table tblclispecval (
    nhaircut numeric,
    cfirmnumber varchar,
    cclientcode varchar,
    cscripcode varchar
);

create table accountdetail (
    firmnumber varchar,
    oowncode varchar,
    active varchar
);

-- Ldbo.Fn_Rklasttradedate(date, n, n): the last trading day before the date, skipping Saturdays,
-- Sundays and the days in tblrkholidaymaster.
create schema ldbo;
create function ldbo.fn_rklasttradedate(tdDate timestamp, tnFirst numeric, tnSecond numeric) returns timestamp(0)
language plpgsql stable as $$
declare
    ldDay timestamp(0) := date_trunc('day', tdDate);
begin
    loop
        ldDay := ldDay - interval '1 day';
        exit when extract(isodow from ldDay) < 6
              and not exists (select 1 from public.tblrkholidaymaster where dholiday = ldDay);
    end loop;
    return ldDay;
end
$$;
