/*
 * Registers a calibration settings file by its path and the SHA-1 hash of its bytes. A row
 * matching both is reused by id; otherwise the full text is inserted and IsNewFile reports true.
 * Changed content under the same path therefore produces a new row.
 */
using Fenmelin.Database;

namespace Fenmelin.Calibration
{
    public class CalibrationFile
    {
        readonly string _path;
        readonly int? _dbId;
        readonly bool _newFile;

        public CalibrationFile(BaseDb db, string path)
        {
            DataStore ds = new DataStore(db, "select CALIBRATION_SETTINGS_FILE_ID from CALIBRATION_SETTINGS_FILE where CALIBRATION_SETTINGS_FILE_NAME = @0 and CALIBRATION_SETTINGS_FILE_HASH = @1");

            byte[] hash = GetFileHash(path);

            int records = ds.Retrieve(path, hash);
            _dbId = null;
            _path = path;
            _newFile = false;
            // No match leads to an insert, and one or more matches reuse the first row's id.
            if (1 > records)
            {
                System.IO.StreamReader r = new System.IO.StreamReader(path);
                _dbId = db.InsertRecord("insert into calibration_settings_file(CALIBRATION_SETTINGS_FILE_NAME, CALIBRATION_SETTINGS_FILE_HASH, CALIBRATION_SETTINGS_FILE_TEXT) values(@0,@1,@2)", 
                    new object[]{path, hash, r.ReadToEnd()});
                _newFile = true;
            }
            else
            {
                _dbId = ds.GetInt("CALIBRATION_SETTINGS_FILE_ID", 0);
            }
        }

        public int? GetDatabaseId()
        {
            return _dbId;
        }

        public bool IsNewFile()
        {
            return _newFile;
        }

        static byte[] GetFileHash(string fileName)
        {
            System.IO.StreamReader r = new System.IO.StreamReader(fileName);
            System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            // The hash covers the file's raw bytes through the reader's underlying stream.
            byte[] hash = sha1.ComputeHash(r.BaseStream);
            r.Close();
            return hash;
        }
    }
}
