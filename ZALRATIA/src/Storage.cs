using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using LevelLib;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;

namespace ZALRATIA
{
    /// <summary>
    /// The class that handles storage. Only one instance of this class and it is continually written/read from.
    /// </summary>
    class Storage
    {
        /// <summary>
        /// Storage object used for singleton.
        /// </summary>
        private static Storage _instance;

        /// <summary>
        /// Bool flag that is true when the storagedevice should be initialized, false suspends storage operations.
        /// </summary>
        public static bool InitDevice = false;

        /// <summary>
        /// Storage device used for read/write.
        /// </summary>
        private static StorageDevice storageDevice;

        /// <summary>
        /// filename and data hold the pending save for SaveDataCallBack. A second save made before
        /// the callback runs replaces them.
        /// </summary>
        private static string filename;

        private static ScoreData data;
        public static int plays = 0;

        public static StorageDevice device;
        public static IAsyncResult result;

        /// <summary>
        /// Returns a singleton storage object. There should only be one storage object in use.
        /// </summary>
        /// <returns></returns>
        public static Storage Instance()
        {
            if (_instance == null)
            {
                _instance = new Storage();
            }
            return _instance;
        }

        /// <summary>
        /// Empty constructor. Use Instance() to get a storage instance.
        /// </summary>
        public Storage()
        {

        }

        /// <summary>
        /// Sets the InitDevice variable to true in order for the device to be initialized in the next update.
        /// Used to start storage.
        /// </summary>
        public static void StartStorage()
        {
            
            // The selector opens on the next Update, not here.
            InitDevice = true;
        }
        /// <summary>
        /// Callback that is called when the user selects their storage device.
        /// It actually activates the device, sets it to null(in case), and then sets InitDevice to true.
        /// This is done because sometimes for some reason activating the device in this method will just... not work.
        /// It needs to be done in an update function.
        /// 
        /// Code snippets for select a storage device are adapted from an example on MSDN.
        /// 
        /// <see cref="http://msdn.microsoft.com/en-us/library/bb200105.aspx"/>
        /// </summary>
        /// <param name="result"></param>
        private static void StorageCallback(IAsyncResult result)
        {
            //storageDevice becomes either a storage object or else null if nothing was selected.
            storageDevice = StorageDevice.EndShowSelector(result);
            //if not null then check if the storage device is still connected.
            if (storageDevice != null)
            {
                // A device that was picked but is already disconnected counts as none.
                if (!storageDevice.IsConnected)
                {
                    storageDevice = null;
                }
            }
            // Update retries the selector whenever the device is null or disconnected, so
            // cancelling the selector brings it back on the next update.
            InitDevice = true;
        }

        /// <summary>
        /// Used in the game's update function in order to properly setup the storageDevice.
        /// </summary>
        public static void Update()
        {
            //If the device Initializing is set to true, as it how it will set itself after the callback by default,
            // then set it to false and attempt to start up the device. The callback will then set it to true so that
            //whatever the storageDevice needs to set itself up is taken care of.
            if (InitDevice)
            {
                // The selector cannot open while the Guide is showing. The attempt waits for a
                // later update, with InitDevice still true.
                if (!Guide.IsVisible)
                {
                    if (storageDevice == null || !storageDevice.IsConnected)
                    {
                        try
                        {
                            // Cleared before the call so the selector is not opened again each
                            // frame while it is pending; the callback sets it back.
                            InitDevice = false;

                            result = StorageDevice.BeginShowSelector(
                            StorageCallback,
                            null);
                        }
                        catch
                        {
                            // On failure, the selector is retried on the next update.
                            InitDevice = true;
                            storageDevice = null;
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Saves high scores to the storage device, in the trial or the full game container.
        /// </summary>
        public static void SaveHighScores(ScoreData indata, string infilename)
        {
            // Do not save if the storage device is busted
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                // Without a device, this save is dropped and the selector is requested again.
                InitDevice = true;
                return;
            }
            filename = infilename;
            data = indata;
            // The trial and the full game keep scores in separate containers.
            if (Guide.IsTrialMode)
            {
                storageDevice.BeginOpenContainer("ZALRATIATrial", SaveDataCallBack, null);
            }
            else
                storageDevice.BeginOpenContainer("ZALRATIA", SaveDataCallBack, null);
        }

        /// <summary>
        /// Called by SaveHighScores, as guide progress to our storage device must be done through callbacks.
        /// The actual work of serializing our data and writing data to the storage device is done here.
        /// </summary>
        /// <param name="result"></param>
        public static void SaveDataCallBack(IAsyncResult result)
        {
            //Gotten the device...
            StorageContainer container = storageDevice.EndOpenContainer(result);

            //Check if old file exist and delete it if it does
            if (container.FileExists(filename))
            {
                // The old file is removed so that CreateFile starts from an empty file.
                container.DeleteFile(filename);
            }

            Stream stream = container.CreateFile(filename);

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ScoreData));
                serializer.Serialize(stream, data);
            }
            finally
            {
                // Closing the stream and disposing the container run even if serialization throws.
                // The container must be disposed for the write to be committed.
                stream.Close();
                container.Dispose();
            }
        }

        public static void AddPlay()
        {
            // Counts launches; Fruit.Launch calls this.
            plays++;
        }

        public static ScoreData LoadData(string filename)
        {
            //Check if the storagedevice is busted
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                InitDevice = true;
                // Without a device, the caller gets zero scores and the selector is requested.
                return new ScoreData(0, 0);
            }

            IAsyncResult ar2;
            if (Guide.IsTrialMode)
            {
                // With no callback, EndOpenContainer below blocks until the container is open,
                // which makes this load synchronous.
                ar2 = storageDevice.BeginOpenContainer("ZALRATIATrial", null, null);
            }
            else
                ar2 = storageDevice.BeginOpenContainer("ZALRATIA", null, null);
            StorageContainer container = storageDevice.EndOpenContainer(ar2);

            ScoreData data;

            //If there is no file then return an empty instance of score data
            if (!container.FileExists(filename))
            {
                container.Dispose();
                // A missing file reads as zero scores.
                return new ScoreData(0, 0);
            }

            //Stream that contains the data from the file
            Stream stream = container.OpenFile(filename, FileMode.Open);

            //Deserializing the data from the stream to the preferedScore- returns the one object we serialized earlier.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ScoreData));
                data = (ScoreData)serializer.Deserialize(stream);
            }
            finally
            {
                // As in SaveDataCallBack, the stream and container close even if reading throws.
                stream.Close();
                container.Dispose();
            }

            return data;
        }
    }
}
