-- Schema of the local database DataBase.sdf; the build makes the file from this script.
CREATE TABLE Contacts (ContactSys INT, AccountSys INT, OrganizationSys INT, SalesmanSys INT,
    Position NVARCHAR(100), Phone NVARCHAR(20), Fax NVARCHAR(20), Ext NVARCHAR(20), ContactName NVARCHAR(100),
    FirstName NVARCHAR(50), LastName NVARCHAR(50), EmailAddress NVARCHAR(100), ContactPictureLocation NVARCHAR(255),
    Pager NVARCHAR(20), Cell NVARCHAR(20), HomePhone NVARCHAR(20), HomeAddress NVARCHAR(100), HomeCity NVARCHAR(100),
    HomeState NVARCHAR(100), HomeZip NVARCHAR(20), HomeFax NVARCHAR(20), HomeEmail NVARCHAR(255), HireDate DATETIME,
    DateAdded DATETIME, DateDeleted DATETIME, DeletedBySys INT, CurrentValue INT, ImageSys INT, PhoneChars NVARCHAR(100),
    MSNAccountName NVARCHAR(100), AIMAccountName NVARCHAR(100), ShowHomeInfo INT, OrganizationLocationSys INT,
    GroupList NVARCHAR(100), GroupSysList NVARCHAR(100), StaticComment NVARCHAR(100), VendorSys INT, ManufacturerSys INT);

CREATE TABLE Organizations (OrganizationSys INT, Name NVARCHAR(100), Description NVARCHAR(255), CurrentValue INT,
    ExpirationDate DATETIME, MaxUsers INT, RenewalPrice INT, Demo INT, Intranet INT, OrganizationKey NVARCHAR(50));

CREATE TABLE Users (UserSys INT, ContactSys INT, UserName NVARCHAR(100), Password NVARCHAR(100), DateCreated DATETIME,
    DateUpdated DATETIME, DeletedBySys INT, DateDeleted DATETIME, CurrentValue INT, UserPIN NVARCHAR(30),
    UserID NVARCHAR(30), PhoneUserName NVARCHAR(100), IsAddedByAD BIT);

CREATE TABLE Colors (ColorSys NVARCHAR(255), ColorCode NVARCHAR(255), ColorName NVARCHAR(255), Sequence NVARCHAR(255));

CREATE TABLE UsersStatuses (OriginalComment NVARCHAR(512), ContactSys INT, LastName NVARCHAR(50), FirstName NVARCHAR(50),
    Ext NVARCHAR(20), StaticComment NVARCHAR(512), Status NVARCHAR(512), StatusSys INT, StatusTypeSys INT,
    OrganizationSys INT, EmailAddress NVARCHAR(255), DateReturning DATETIME, TimeReturning NVARCHAR(100),
    Comment NVARCHAR(1024), DateUpdated DATETIME, LocationSys INT, AccountSys INT, UserName NVARCHAR(255),
    ColorCode NVARCHAR(200), UserSys INT);
