-- LANRERIA database: tables, lookup rows, admin account, views and stored procedures (run in database LANRERIA)
SET NOCOUNT ON;

-- Users and lookups
CREATE TABLE t_user (
    srno int IDENTITY(1,1) PRIMARY KEY,
    UserName nvarchar(50),
    Password nvarchar(50),
    IsActive varchar(1) DEFAULT 'Y',
    fullname nvarchar(100),
    type varchar(20) DEFAULT 'agent',
    NGUCC nvarchar(50),
    toassign varchar(1) DEFAULT '',
    isassigned varchar(1),
    followupassigned varchar(1)
);

CREATE TABLE t_callstatus (
    srno int PRIMARY KEY,
    callstatus nvarchar(100),
    CATEGORY int
);

CREATE TABLE t_showroom (
    srno int IDENTITY(1,1) PRIMARY KEY,
    showroom nvarchar(100),
    country nvarchar(100)
);

CREATE TABLE brands (
    srno int IDENTITY(1,1) PRIMARY KEY,
    brand nvarchar(100)
);

CREATE TABLE line (
    srno int IDENTITY(1,1) PRIMARY KEY,
    brand int,
    line nvarchar(100)
);

CREATE TABLE nonqualified (
    srno int IDENTITY(1,1) PRIMARY KEY,
    status nvarchar(100)
);

CREATE TABLE t_country (
    srno int IDENTITY(1,1) PRIMARY KEY,
    Country nvarchar(100)
);

CREATE TABLE t_followupdescription (
    srno int IDENTITY(1,1) PRIMARY KEY,
    Followupstatus nvarchar(50),
    FollowUpDispositions nvarchar(200)
);

CREATE TABLE t_Substatus (
    srno int IDENTITY(1,1) PRIMARY KEY,
    status int,
    substatus nvarchar(100)
);

-- Leads
CREATE TABLE t_data (
    srno int IDENTITY(1,1) PRIMARY KEY, Enquiry_Type nvarchar(100), LeadSource nvarchar(100),
    EMSreferencenumber nvarchar(100), Title nvarchar(20), FirstName nvarchar(100), LastName nvarchar(100),
    POBox nvarchar(50), Address nvarchar(200), City nvarchar(100), Mobile nvarchar(50), Telephone nvarchar(50),
    AltNumber nvarchar(50), Email nvarchar(100), AltEmail nvarchar(100), Country nvarchar(100),
    Dealer nvarchar(100), DealerCode nvarchar(50), Brand nvarchar(100), Line nvarchar(100), Model nvarchar(100),
    EnquiryDate nvarchar(50), Language nvarchar(50), Shrm_SvCtr nvarchar(100), SourceSite nvarchar(100),
    CampaignSource nvarchar(100), CampaignName nvarchar(100), CampaignMedium nvarchar(100),
    User_Comments nvarchar(2000), Entry_Date nvarchar(50), isNameConfirmed nvarchar(20),
    checkBrandifwrongname nvarchar(100), isgoodtimetotalk nvarchar(20), confirmbrandfortestdrive nvarchar(20),
    nonQualifiedReason nvarchar(100), testdrivetype nvarchar(50), top3 nvarchar(100), driver nvarchar(100),
    purposeofnew nvarchar(100), currentvehicle nvarchar(100), trading nvarchar(100), dontincurrent nvarchar(500),
    timeframe nvarchar(100), drivinglicense nvarchar(20), isQualified varchar(5), callstatus int,
    description nvarchar(2000), callbackdate nvarchar(50), callbacktime nvarchar(50), appointmentdate nvarchar(50),
    appointmenttime nvarchar(50), userid int, Locked varchar(1) DEFAULT 'N', DataSource nvarchar(100),
    dataloaddate datetime DEFAULT getdate(), lastdatechecked datetime
);

CREATE TABLE t_followup (
    srno int IDENTITY(1,1) PRIMARY KEY, Enquiry_Type nvarchar(100), LeadSource nvarchar(100),
    EMSreferencenumber nvarchar(100), Title nvarchar(20), FirstName nvarchar(100), LastName nvarchar(100),
    POBox nvarchar(50), Address nvarchar(200), City nvarchar(100), Mobile nvarchar(50), Telephone nvarchar(50),
    AltNumber nvarchar(50), Email nvarchar(100), AltEmail nvarchar(100), Country nvarchar(100),
    Dealer nvarchar(100), DealerCode nvarchar(50), Brand nvarchar(100), Line nvarchar(100), Model nvarchar(100),
    EnquiryDate nvarchar(50), Language nvarchar(50), Shrm_SvCtr nvarchar(100), isNameConfirmed nvarchar(20),
    followupstatus nvarchar(50), followupstatusdecr nvarchar(200), custcomments nvarchar(2000), callstatus int,
    description nvarchar(2000), callbackdate nvarchar(50), callbacktime nvarchar(50), appointmentdate nvarchar(50),
    appointmenttime nvarchar(50), userid int, Locked varchar(1) DEFAULT 'N', DataSource nvarchar(100),
    dataloaddate datetime DEFAULT getdate(), lastdatechecked datetime
);

CREATE TABLE t_lostleads (
    srno int IDENTITY(1,1) PRIMARY KEY, Enquiry_Type nvarchar(100), LeadSource nvarchar(100),
    EMSreferencenumber nvarchar(100), Title nvarchar(20), FirstName nvarchar(100), LastName nvarchar(100),
    Mobile nvarchar(50), Telephone nvarchar(50), Email nvarchar(100), Country nvarchar(100), Dealer nvarchar(100),
    DealerCode nvarchar(50), Brand nvarchar(100), Line nvarchar(100), Model nvarchar(100),
    EnquiryDate nvarchar(50), CampaignSource nvarchar(100), Shrm_SvCtr nvarchar(100), isNameConfirmed nvarchar(20),
    custcomments nvarchar(2000), callstatus int, substatus nvarchar(100), description nvarchar(2000),
    callbackdate nvarchar(50), callbacktime nvarchar(50), appointmentdate nvarchar(50), userid int,
    Locked varchar(1) DEFAULT 'N', DataSource nvarchar(100), dataloaddate datetime DEFAULT getdate(),
    lastdatechecked datetime
);

-- Call history
CREATE TABLE t_audit (
    srno int,
    mobile nvarchar(50),
    callstatus int,
    lastdatechecked datetime DEFAULT getdate(),
    Description nvarchar(2000),
    userid int
);

CREATE TABLE t_audit_followup (
    srno int,
    callstatus int,
    lastdatechecked datetime DEFAULT getdate(),
    Description nvarchar(2000),
    userid int
);

CREATE TABLE t_audit_lostlead (
    srno int,
    callstatus int,
    lastdatechecked datetime DEFAULT getdate(),
    Description nvarchar(2000),
    userid int
);

-- Lookup rows
INSERT INTO t_callstatus (srno, callstatus, CATEGORY) VALUES
    (1, 'Call Back', 1),
    (2, 'No Answer', 1),
    (3, 'Qualified - Showroom Visit', 1),
    (4, 'Switched Off', 1),
    (5, 'Not Called', 1),
    (13, 'Not Interested', 1),
    (20, 'Already Purchased', 1),
    (21, 'Wrong Number', 1),
    (22, 'Qualified - Test Drive', 1),
    (23, 'Duplicate Lead', 1),
    (24, 'Qualified - Price Quotation', 1),
    (25, 'Qualified - Finance Enquiry', 1),
    (26, 'Qualified - Dealer Call Back', 1),
    (47, 'Budget Not Suitable', 1),
    (48, 'Purchase Postponed', 1),
    (28, 'Not Called', 2),
    (29, 'Call Back', 2),
    (30, 'No Answer', 2),
    (34, 'Appointment Booked', 2),
    (35, 'Vehicle Purchased', 2),
    (36, 'Not Interested', 2),
    (46, 'Follow-up Completed', 2),
    (49, 'Not Called', 3),
    (50, 'Call Back', 3),
    (51, 'No Answer', 3),
    (52, 'Interested Again', 3),
    (53, 'Still Not Interested', 3);

INSERT INTO t_country (Country) VALUES
    ('Bahrain'), ('Kuwait'), ('Lebanon'), ('Oman'), ('Qatar'), ('Saudi Arabia'), ('United Arab Emirates');

INSERT INTO t_showroom (showroom, country) VALUES
    ('Manama Showroom', 'Bahrain'),
    ('Kuwait City Showroom', 'Kuwait'),
    ('Beirut Showroom', 'Lebanon'),
    ('Muscat Showroom', 'Oman'),
    ('Doha Showroom', 'Qatar'),
    ('Riyadh Showroom', 'Saudi Arabia'),
    ('Jeddah Showroom', 'Saudi Arabia'),
    ('Dubai Showroom', 'United Arab Emirates'),
    ('Abu Dhabi Showroom', 'United Arab Emirates');

INSERT INTO brands (brand) VALUES ('Chevrolet'), ('GMC'), ('Cadillac');

INSERT INTO line (brand, line) VALUES
    (1, 'Tahoe'), (1, 'Malibu'), (2, 'Yukon'), (2, 'Sierra'), (3, 'Escalade'), (3, 'CT5');

INSERT INTO nonqualified (status) VALUES
    ('Budget'), ('Bought Another Brand'), ('Just Browsing'), ('Wrong Contact Details'), ('No Longer Interested');

INSERT INTO t_followupdescription (Followupstatus, FollowUpDispositions) VALUES
    ('Excellent', 'Very satisfied with the showroom'),
    ('Good', 'Satisfied with the salesperson'),
    ('Average', 'Slow response from the showroom'),
    ('Terrible', 'Salesperson did not call back'),
    ('Terrible', 'Long waiting time at the showroom'),
    ('Terrible', 'Price higher than quoted');

INSERT INTO t_Substatus (status, substatus) VALUES
    (52, 'Appointment Requested'),
    (52, 'Test Drive Requested'),
    (53, 'Bought Another Brand'),
    (53, 'Price Too High'),
    (53, 'Postponed Purchase');

INSERT INTO t_user (UserName, Password, IsActive, fullname, type, toassign) VALUES ('admin', 'admin123', 'Y', 'Administrator', 'admin', '');
GO

-- Views
CREATE VIEW CompleteData AS
SELECT d.srno, d.EMSreferencenumber AS lead_id, d.Enquiry_Type, d.LeadSource, d.Title, d.FirstName, d.LastName,
    d.Mobile, d.Telephone, d.AltNumber, d.Email, d.AltEmail, d.Address, d.City, d.Country, d.Dealer, d.DealerCode,
    d.Shrm_SvCtr, d.Brand, d.Line, d.Model, d.EnquiryDate, d.CampaignSource, d.CampaignName, d.CampaignMedium,
    s.callstatus, d.isQualified, d.nonQualifiedReason, d.testdrivetype, d.callbackdate AS CallBackDate,
    d.callbacktime, d.appointmentdate AS AppointmentDate, d.appointmenttime, d.description, u.fullname,
    d.DataSource, d.dataloaddate, d.lastdatechecked
FROM t_data d
LEFT JOIN t_callstatus s ON s.srno = d.callstatus
LEFT JOIN t_user u ON u.srno = d.userid;
GO

CREATE VIEW CompleteData_Followup AS
SELECT f.srno, f.EMSreferencenumber, f.Enquiry_Type, f.Title, f.FirstName, f.LastName, f.Mobile, f.Telephone,
    f.Email, f.City, f.Country, f.Dealer, f.DealerCode, f.Shrm_SvCtr, f.Brand, f.Line, f.Model, f.EnquiryDate,
    s.callstatus, f.followupstatus, f.followupstatusdecr, f.custcomments, f.callbackdate AS CallBackDate,
    f.callbacktime, f.appointmentdate AS AppointmentDate, f.appointmenttime, f.description,
    u.fullname AS agentname, f.DataSource, f.dataloaddate, f.lastdatechecked
FROM t_followup f
LEFT JOIN t_callstatus s ON s.srno = f.callstatus
LEFT JOIN t_user u ON u.srno = f.userid;
GO

CREATE VIEW CompleteData_Lostleads AS
SELECT l.srno, l.EMSreferencenumber, l.Enquiry_Type, l.Title, l.FirstName, l.LastName, l.Mobile, l.Telephone,
    l.Email, l.Country, l.Dealer, l.DealerCode, l.Shrm_SvCtr, l.Brand, l.Line, l.Model, l.EnquiryDate,
    s.callstatus, l.substatus, l.custcomments, l.callbackdate AS CallBackDate, l.callbacktime, l.description,
    u.fullname AS agentname, l.DataSource, l.dataloaddate, l.lastdatechecked
FROM t_lostleads l
LEFT JOIN t_callstatus s ON s.srno = l.callstatus
LEFT JOIN t_user u ON u.srno = l.userid;
GO

CREATE VIEW bucket AS
SELECT u.fullname AS Fullname,
    SUM(CASE WHEN d.callstatus = 5 THEN 1 ELSE 0 END) AS NewLead,
    SUM(CASE WHEN d.callstatus = 1 THEN 1 ELSE 0 END) AS CallBack,
    SUM(CASE WHEN d.callstatus IN (2, 4) THEN 1 ELSE 0 END) AS NoAnswer,
    month(d.dataloaddate) AS month_
FROM t_data d
INNER JOIN t_user u ON u.srno = d.userid
GROUP BY u.fullname, month(d.dataloaddate);
GO

CREATE VIEW bucket_followup AS
SELECT u.fullname AS Fullname,
    SUM(CASE WHEN f.callstatus = 28 THEN 1 ELSE 0 END) AS NewLead,
    SUM(CASE WHEN f.callstatus = 29 THEN 1 ELSE 0 END) AS CallBack,
    SUM(CASE WHEN f.callstatus = 30 THEN 1 ELSE 0 END) AS NoAnswer,
    month(f.dataloaddate) AS month_
FROM t_followup f
INNER JOIN t_user u ON u.srno = f.userid
GROUP BY u.fullname, month(f.dataloaddate);
GO

CREATE VIEW bucket_Lostleads AS
SELECT u.fullname AS Fullname,
    SUM(CASE WHEN l.callstatus = 49 THEN 1 ELSE 0 END) AS NewLead,
    SUM(CASE WHEN l.callstatus = 50 THEN 1 ELSE 0 END) AS CallBack,
    SUM(CASE WHEN l.callstatus = 51 THEN 1 ELSE 0 END) AS NoAnswer,
    month(l.dataloaddate) AS month_
FROM t_lostleads l
INNER JOIN t_user u ON u.srno = l.userid
GROUP BY u.fullname, month(l.dataloaddate);
GO

CREATE VIEW VT_MISDATA_Dashboard AS
SELECT cast(year(d.dataloaddate) as int) AS yearnum,
    cast(month(d.dataloaddate) as int) AS monthnum,
    CASE month(d.dataloaddate) WHEN 1 THEN 'JANUARY' WHEN 2 THEN 'FEBRUARY' WHEN 3 THEN 'MARCH'
        WHEN 4 THEN 'APRIL' WHEN 5 THEN 'MAY' WHEN 6 THEN 'JUNE' WHEN 7 THEN 'JULY' WHEN 8 THEN 'AUGUST'
        WHEN 9 THEN 'SEPTEMBER' WHEN 10 THEN 'OCTOBER' WHEN 11 THEN 'NOVEMBER' WHEN 12 THEN 'DECEMBER' END AS Month,
    d.Country,
    d.DealerCode AS CountryDealer,
    CASE WHEN d.callstatus IN (2, 4, 5) THEN 0 ELSE 1 END AS contacted,
    CASE WHEN d.callstatus IN (3, 22, 24, 25, 26) THEN 1 ELSE 0 END AS Qualified1,
    d.Enquiry_Type AS EnquiryType,
    s.callstatus,
    CASE WHEN d.CampaignSource IS NULL OR d.CampaignSource = '' THEN 'Not mentioned' ELSE d.CampaignSource END AS CampaignSource
FROM t_data d
LEFT JOIN t_callstatus s ON s.srno = d.callstatus;
GO

CREATE VIEW data_funnel AS
SELECT 'Received' AS COLLECTION, COUNT(*) AS COUNT, yearnum, monthnum, Country, CountryDealer
FROM VT_MISDATA_Dashboard GROUP BY yearnum, monthnum, Country, CountryDealer
UNION ALL
SELECT 'Contacted', SUM(contacted), yearnum, monthnum, Country, CountryDealer
FROM VT_MISDATA_Dashboard GROUP BY yearnum, monthnum, Country, CountryDealer
UNION ALL
SELECT 'Qualified', SUM(Qualified1), yearnum, monthnum, Country, CountryDealer
FROM VT_MISDATA_Dashboard GROUP BY yearnum, monthnum, Country, CountryDealer;
GO

-- Stored procedures
CREATE PROCEDURE sp_Update
    @srno int, @Title nvarchar(20), @FirstName nvarchar(100), @LastName nvarchar(100), @POBox nvarchar(50),
    @Address nvarchar(200), @City nvarchar(100), @Mobile nvarchar(50), @Telephone nvarchar(50),
    @AltNumber nvarchar(50), @Email nvarchar(100), @AltEmail nvarchar(100), @Country nvarchar(100),
    @nonQualifiedReason nvarchar(100), @testdrivetype nvarchar(50) = '', @isNameConfirmed nvarchar(20),
    @checkBrandifwrongname nvarchar(100), @isgoodtimetotalk nvarchar(20), @confirmbrandfortestdrive nvarchar(20),
    @Shrm_SvCtr nvarchar(100), @Dealer nvarchar(100), @Brand nvarchar(100), @Line nvarchar(100),
    @Model nvarchar(100), @callstatus int, @userid int, @description nvarchar(2000), @callbackdate nvarchar(50),
    @callbacktime nvarchar(50), @top3 nvarchar(100), @driver nvarchar(100), @purposeofnew nvarchar(100),
    @currentvehicle nvarchar(100), @trading nvarchar(100), @dontincurrent nvarchar(500), @timeframe nvarchar(100),
    @drivinglicense nvarchar(20), @isQualified varchar(5), @appointmentdate nvarchar(50), @appointmenttime nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE t_data SET Title = @Title, FirstName = @FirstName, LastName = @LastName, POBox = @POBox,
        Address = @Address, City = @City, Mobile = @Mobile, Telephone = @Telephone, AltNumber = @AltNumber,
        Email = @Email, AltEmail = @AltEmail, Country = @Country, nonQualifiedReason = @nonQualifiedReason,
        testdrivetype = @testdrivetype, isNameConfirmed = @isNameConfirmed,
        checkBrandifwrongname = @checkBrandifwrongname, isgoodtimetotalk = @isgoodtimetotalk,
        confirmbrandfortestdrive = @confirmbrandfortestdrive, Shrm_SvCtr = @Shrm_SvCtr, Dealer = @Dealer,
        Brand = @Brand, Line = @Line, Model = @Model, callstatus = @callstatus, description = @description,
        callbackdate = @callbackdate, callbacktime = @callbacktime, top3 = @top3, driver = @driver,
        purposeofnew = @purposeofnew, currentvehicle = @currentvehicle, trading = @trading,
        dontincurrent = @dontincurrent, timeframe = @timeframe, drivinglicense = @drivinglicense,
        isQualified = @isQualified, appointmentdate = @appointmentdate, appointmenttime = @appointmenttime,
        lastdatechecked = getdate(), Locked = 'N'
    WHERE srno = @srno;
    INSERT INTO t_audit (srno, mobile, callstatus, lastdatechecked, Description, userid)
    VALUES (@srno, @Mobile, @callstatus, getdate(), @description, @userid);
    INSERT INTO t_lostleads (Enquiry_Type, LeadSource, EMSreferencenumber, Title, FirstName, LastName, Mobile,
        Telephone, Email, Country, Dealer, DealerCode, Brand, Line, Model, EnquiryDate, CampaignSource, Shrm_SvCtr,
        isNameConfirmed, callstatus, userid, Locked, DataSource)
    SELECT Enquiry_Type, LeadSource, EMSreferencenumber, Title, FirstName, LastName, Mobile,
        Telephone, Email, Country, Dealer, DealerCode, Brand, Line, Model, EnquiryDate, CampaignSource, Shrm_SvCtr,
        isNameConfirmed, 49, userid, 'N', DataSource
    FROM t_data
    WHERE srno = @srno AND @isQualified = 'NO'
        AND NOT EXISTS (SELECT srno FROM t_lostleads WHERE EMSreferencenumber = t_data.EMSreferencenumber);
END
GO

CREATE PROCEDURE sp_update_followup
    @srno int, @Title nvarchar(20), @FirstName nvarchar(100), @LastName nvarchar(100), @POBox nvarchar(50),
    @Address nvarchar(200), @City nvarchar(100), @Mobile nvarchar(50), @Telephone nvarchar(50),
    @AltNumber nvarchar(50), @Email nvarchar(100), @AltEmail nvarchar(100), @Country nvarchar(100),
    @isNameConfirmed nvarchar(20), @followupstatus nvarchar(50), @followupstatusdecr nvarchar(200),
    @custcomments nvarchar(2000), @Shrm_SvCtr nvarchar(100), @Dealer nvarchar(100), @Brand nvarchar(100),
    @Line nvarchar(100), @Model nvarchar(100), @callstatus int, @userid int, @description nvarchar(2000),
    @callbackdate nvarchar(50), @callbacktime nvarchar(50), @appointmentdate nvarchar(50), @appointmenttime nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE t_followup SET Title = @Title, FirstName = @FirstName, LastName = @LastName, POBox = @POBox,
        Address = @Address, City = @City, Mobile = @Mobile, Telephone = @Telephone, AltNumber = @AltNumber,
        Email = @Email, AltEmail = @AltEmail, Country = @Country, isNameConfirmed = @isNameConfirmed,
        followupstatus = @followupstatus, followupstatusdecr = @followupstatusdecr, custcomments = @custcomments,
        Shrm_SvCtr = @Shrm_SvCtr, Dealer = @Dealer, Brand = @Brand, Line = @Line, Model = @Model,
        callstatus = @callstatus, description = @description, callbackdate = @callbackdate,
        callbacktime = @callbacktime, appointmentdate = @appointmentdate, appointmenttime = @appointmenttime,
        lastdatechecked = getdate(), Locked = 'N'
    WHERE srno = @srno;
    INSERT INTO t_audit_followup (srno, callstatus, lastdatechecked, Description, userid)
    VALUES (@srno, @callstatus, getdate(), @description, @userid);
END
GO

CREATE PROCEDURE sp_update_lostlead
    @srno int, @Title nvarchar(20), @FirstName nvarchar(100), @LastName nvarchar(100), @Mobile nvarchar(50),
    @Telephone nvarchar(50), @Email nvarchar(100), @Country nvarchar(100), @isNameConfirmed nvarchar(20),
    @custcomments nvarchar(2000), @Shrm_SvCtr nvarchar(100), @Dealer nvarchar(100), @Brand nvarchar(100),
    @Line nvarchar(100), @Model nvarchar(100), @callstatus int, @userid int, @description nvarchar(2000),
    @callbackdate nvarchar(50), @substatus nvarchar(100) = '', @callbacktime nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE t_lostleads SET Title = @Title, FirstName = @FirstName, LastName = @LastName, Mobile = @Mobile,
        Telephone = @Telephone, Email = @Email, Country = @Country, isNameConfirmed = @isNameConfirmed,
        custcomments = @custcomments, Shrm_SvCtr = @Shrm_SvCtr, Dealer = @Dealer, Brand = @Brand, Line = @Line,
        Model = @Model, callstatus = @callstatus, substatus = @substatus, description = @description,
        callbackdate = @callbackdate, callbacktime = @callbacktime, lastdatechecked = getdate(), Locked = 'N'
    WHERE srno = @srno;
    INSERT INTO t_audit_lostlead (srno, callstatus, lastdatechecked, Description, userid)
    VALUES (@srno, @callstatus, getdate(), @description, @userid);
END
GO
