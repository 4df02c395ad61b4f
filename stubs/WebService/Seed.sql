-- Stand-in for the organization's database, which stubs/WebService serves: its tables, seed data and
-- the two stored procedures that the program calls, kept as SQL in Procedures and run with the values
-- of the Exec bound as parameters.
CREATE TABLE Organizations (OrganizationSys INT, Name NVARCHAR(100), Description NVARCHAR(255), CurrentValue INT,
    Intranet INT, OrganizationKey NVARCHAR(50));
CREATE TABLE Contacts (ContactSys INT, AccountSys INT, OrganizationSys INT, FirstName NVARCHAR(50), LastName NVARCHAR(50),
    Position NVARCHAR(255), Phone NVARCHAR(20), Ext NVARCHAR(20), Cell NVARCHAR(20), Pager NVARCHAR(20),
    EmailAddress NVARCHAR(100), ShowHomeInfo INT, CurrentValue INT);
CREATE TABLE Users (UserSys INT, ContactSys INT, UserName NVARCHAR(100), Password NVARCHAR(100), UserID NVARCHAR(30),
    UserPIN NVARCHAR(30), IsGuest INT, CurrentValue INT);
CREATE TABLE Colors (ColorSys INT, ColorCode NVARCHAR(20), ColorName NVARCHAR(50), Sequence INT);
CREATE TABLE Statuses (StatusSys INT, Status NVARCHAR(100), StatusTypeSys INT, ColorSys INT);
CREATE TABLE UserStatuses (UserSys INT, StatusSys INT, DateReturning DATETIME, TimeReturning NVARCHAR(20),
    Comment NVARCHAR(1024), DateUpdated DATETIME, LocationSys INT);
CREATE TABLE Procedures (Name NVARCHAR(100), Body TEXT);

INSERT INTO Organizations VALUES (1, 'Head Office', 'Main office', 1, 1, 'HEADOFFICE');

INSERT INTO Contacts VALUES
    (1, 1, 1, 'Ann', 'Lee', 'Office manager', '555-0101', '101', '555-1101', '555-2101', 'ann@example.com', 0, 1),
    (2, 1, 1, 'Bob', 'Stone', 'Sales', '555-0102', '102', '555-1102', '555-2102', 'bob@example.com', 0, 1),
    (3, 1, 1, 'Carl', 'Young', 'Support', '555-0103', '103', '555-1103', '555-2103', 'carl@example.com', 0, 1),
    (4, 1, 1, 'Dina', 'Adams', 'Accounts', '555-0104', '104', '555-1104', '555-2104', 'dina@example.com', 0, 1),
    (5, 1, 1, 'Eve', 'Moss', 'Visitor', '555-0105', '105', '555-1105', '555-2105', 'eve@example.com', 0, 1);

INSERT INTO Users VALUES
    (1, 1, 'admin', 'admin123', 'ann', '1001', 0, 1),
    (2, 2, 'bob', 'bob123', 'bob', '1002', 0, 1),
    (3, 3, 'carl', 'carl123', 'carl', '1003', 0, 1),
    (4, 4, 'dina', 'dina123', 'dina', '1004', 0, 1),
    (5, 5, 'eve', 'eve123', 'eve', '1005', 1, 1);

INSERT INTO Colors VALUES (1, '00C000', 'Green', 1), (2, 'FF0000', 'Red', 2), (3, 'FFC000', 'Orange', 3), (4, '0080FF', 'Blue', 4);

INSERT INTO Statuses VALUES (1, 'In Office', 1, 1), (2, 'Out', 2, 2), (3, 'Unavailable', 3, 3), (4, 'Visiting', 2, 4);

INSERT INTO UserStatuses VALUES
    (1, 1, NULL, NULL, 'At my desk', datetime('now', 'localtime', '-1 hour'), 1),
    (2, 2, date('now', 'localtime') || ' 17:00:00', '5:00 PM', '<font color=blue>Client meeting</font>', datetime('now', 'localtime', '-2 hours'), 1),
    (3, 2, date('now', 'localtime', '+1 day') || ' 09:00:00', '9:00 AM', 'Training day', datetime('now', 'localtime', '-3 hours'), 1),
    (4, 3, NULL, NULL, 'Sick', datetime('now', 'localtime', '-1 day'), 1),
    (5, 4, date('now', 'localtime') || ' 15:00:00', '3:00 PM', 'Guest of Ann', datetime('now', 'localtime', '-4 hours'), 1);

INSERT INTO Procedures VALUES ('LoginCheck',
    'SELECT c.OrganizationSys FROM Users u INNER JOIN Contacts c ON c.ContactSys = u.ContactSys
     WHERE u.UserName = @UserName AND u.Password = @Password AND u.CurrentValue = 1');

INSERT INTO Procedures VALUES ('eb_GetUserStatuses',
    'SELECT us.Comment AS OriginalComment, c.ContactSys, c.LastName, c.FirstName, c.Ext, NULL AS StaticComment,
         s.Status, s.StatusSys, s.StatusTypeSys, c.OrganizationSys, c.EmailAddress, us.DateReturning, us.TimeReturning,
         us.Comment, us.DateUpdated, us.LocationSys, c.AccountSys, u.UserName, cl.ColorCode, u.UserSys
     FROM Users u INNER JOIN Contacts c ON c.ContactSys = u.ContactSys
         INNER JOIN UserStatuses us ON us.UserSys = u.UserSys
         INNER JOIN Statuses s ON s.StatusSys = us.StatusSys
         LEFT OUTER JOIN Colors cl ON cl.ColorSys = s.ColorSys
     WHERE c.OrganizationSys = @OrganizationSys AND u.CurrentValue = 1 AND c.CurrentValue = 1
         AND (u.IsGuest = 0 OR @blnShowGuests = 2)');
