-- RDE: RDE calibration and the legacy RDE demo logger (setting RDE_CALIBRATION_DB_CONNECTION,
-- Database=RDE; also the hard-coded string in Modbus/SmsDemo.cs used by Modbus/RdeControl.cs).
-- Used by Calibration/CalibrateRDE.cs, Calibration/CalibrationFile.cs and Modbus/RdeControl.cs.

CREATE TABLE CALIBRATION_SETTINGS_FILE (
    CALIBRATION_SETTINGS_FILE_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CALIBRATION_SETTINGS_FILE_NAME nvarchar(400) NULL,
    -- SHA-1 of the file (20 bytes), compared with a byte array parameter.
    CALIBRATION_SETTINGS_FILE_HASH varbinary(max) NULL,
    CALIBRATION_SETTINGS_FILE_TEXT nvarchar(max) NULL
)
GO

-- Rows come from CalibrateRDE (serial and part numbers) and from RdeControl (IP address only).
CREATE TABLE RDE (
    RDE_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RDE_SERIAL_NUMBER nvarchar(50) NULL,
    PCBA_PART_NUMBER nvarchar(50) NULL,
    PCBA_SERIAL_NUMBER nvarchar(50) NULL,
    IP_ADDRESS nvarchar(50) NULL,
    RDE_TIMESTAMP datetime NULL DEFAULT GETDATE()
)
GO

-- CalibrateRDE reads "select * from SCALE" back as scale_id and scale_name (case-sensitive
-- lookups), so these two columns are declared in lower case.
CREATE TABLE SCALE (
    scale_id int NOT NULL PRIMARY KEY,
    scale_name nvarchar(50) NOT NULL
)
GO

CREATE TABLE CALIBRATION_EXECUTION (
    CALIBRATION_EXECUTION_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RDE_ID int NOT NULL,
    CHANNEL int NOT NULL,
    CALIBRATION_SETTINGS_FILE_ID int NULL,
    CALIBRATION_EXECUTION_USER nvarchar(50) NULL,
    CALIBRATION_EXECUTION_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE CALIBRATION_RESULT (
    CALIBRATION_RESULT_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CALIBRATION_EXECUTION_ID int NOT NULL,
    SCALE_ID int NOT NULL,
    SLOPE float NULL,
    OFFSET float NULL,
    CALIBRATION_RESULT_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE CALIBRATION_POINT (
    CALIBRATION_POINT_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CALIBRATION_EXECUTION_ID int NOT NULL,
    SCALE_ID int NOT NULL,
    UNCALIBRATED_READING float NULL,
    REFERENCE_READING float NULL,
    CALIBRATION_POINT_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE VERIFICATION_POINT (
    VERIFICATION_POINT_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CALIBRATION_EXECUTION_ID int NOT NULL,
    SCALE_ID int NOT NULL,
    CALIBRATED_READING float NULL,
    REFERENCE_READING float NULL,
    TOLERANCE float NULL,
    VERIFICATION_PASSED bit NULL,
    VERIFICATION_POINT_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE RDE_RESULT (
    RDE_RESULT_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RDE_ID int NULL,
    IRRADIANCE float NULL,
    AMPERAGE float NULL,
    TEMPERATURE float NULL,
    RESULT_TIMESTAMP datetime NOT NULL
)
GO

-- Setup rows: the RDE scales CalibrateRDE records (keys are test.RDEScale.ToUpper()).
INSERT INTO SCALE (scale_id, scale_name) VALUES (1, 'I0');
INSERT INTO SCALE (scale_id, scale_name) VALUES (2, 'I1');
INSERT INTO SCALE (scale_id, scale_name) VALUES (3, 'V0');
INSERT INTO SCALE (scale_id, scale_name) VALUES (4, 'V1');
GO
