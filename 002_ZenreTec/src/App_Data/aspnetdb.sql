-- The tables of the membership and role providers, made where they are missing.
CREATE TABLE IF NOT EXISTS Users (
    pId char(36) NOT NULL PRIMARY KEY,
    Username varchar(255) NOT NULL,
    ApplicationName varchar(255) NOT NULL,
    Email varchar(128),
    Comment varchar(255),
    Password varchar(128) NOT NULL,
    PasswordQuestion varchar(255),
    PasswordAnswer varchar(255),
    IsApproved bit,
    LastActivityDate datetime,
    LastLoginDate datetime,
    LastPasswordChangedDate datetime,
    CreationDate datetime,
    IsLockedOut bit,
    LastLockedOutDate datetime,
    FailedPasswordAttemptCount integer,
    FailedPasswordAttemptWindowStart datetime,
    FailedPasswordAnswerAttemptCount integer,
    FailedPasswordAnswerAttemptWindowStart datetime,
    UNIQUE (Username, ApplicationName)
);
CREATE TABLE IF NOT EXISTS Roles (
    Rolename varchar(255) NOT NULL,
    ApplicationName varchar(255) NOT NULL,
    PRIMARY KEY (Rolename, ApplicationName)
);
CREATE TABLE IF NOT EXISTS UsersInRoles (
    Username varchar(255) NOT NULL,
    Rolename varchar(255) NOT NULL,
    ApplicationName varchar(255) NOT NULL,
    PRIMARY KEY (Username, Rolename, ApplicationName)
);
