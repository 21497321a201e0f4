// Save database: seeds it from StreamingAssets, caches each table's rows and writes remembered changes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SQLite4Unity3d;

namespace BrinoTia
{
    public class DBSystemManager : MonoBehaviour
    {
        // The save is persistentDataPath/<DBName>.db, its seed streamingAssetsPath/<DBName>.sql.
        public string DBName = "Game";

        private SQLiteConnection Connection = null;

        // Each table's rows, read once.
        private Dictionary<Type, object> TableListDict = new Dictionary<Type, object>();

        // Changes waiting for the next save, in order.
        private List<CacheInfo> CacheList = new List<CacheInfo>();

        // Guards the connection and both caches; SaveCacheAndUpdate runs on the save thread.
        private readonly object DBLock = new object();

        public void Init(bool theIsOverWrite)
        {
            string DBPath = Path.Combine(Application.persistentDataPath, DBName + ".db");
            lock (DBLock)
            {
                if (null != Connection)
                {
                    Connection.Close();
                }
                TableListDict.Clear();
                CacheList.Clear();

                if (theIsOverWrite || !File.Exists(DBPath))
                {
                    CreateDB(DBPath);
                }
                Connection = new SQLiteConnection(DBPath);
            }
        }

        // Runs the seed statements into a new database file.
        void CreateDB(string theDBPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(theDBPath));
            File.Delete(theDBPath);

            string SeedSQL = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, DBName + ".sql"));
            SQLiteConnection SeedConnection = new SQLiteConnection(theDBPath);
            SeedConnection.RunInTransaction(() =>
            {
                foreach (string Statement in SeedSQL.Split(';'))
                {
                    if (0 < Statement.Trim().Length)
                    {
                        SeedConnection.Execute(Statement);
                    }
                }
            });
            SeedConnection.Close();
        }

        /// <summary>
        /// Reads the table once; every later call returns the same list, which callers add to.
        /// </summary>
        public List<T> GetTableList<T>() where T : new()
        {
            lock (DBLock)
            {
                object TableList;
                if (!TableListDict.TryGetValue(typeof(T), out TableList))
                {
                    TableList = Connection.Table<T>();
                    TableListDict.Add(typeof(T), TableList);
                }
                return (List<T>)TableList;
            }
        }

        public void CacheInsert<T>(T theRow)
        {
            AddCache(theRow, true);
        }

        public void CacheUpdate<T>(T theRow)
        {
            AddCache(theRow, false);
        }

        // A row already waiting keeps its entry: the same instance is written with its latest values.
        void AddCache(object theRow, bool theIsInsert)
        {
            lock (DBLock)
            {
                if (!CacheList.Exists((CacheInfo data) => { return ReferenceEquals(data.Row, theRow); }))
                {
                    CacheList.Add(new CacheInfo { Row = theRow, IsInsert = theIsInsert });
                }
            }
        }

        /// <summary>
        /// Writes every remembered change in one transaction; a failed write keeps them for the next save.
        /// </summary>
        public void SaveCacheAndUpdate()
        {
            lock (DBLock)
            {
                Connection.RunInTransaction(() =>
                {
                    for (int Index = 0; Index < CacheList.Count; Index++)
                    {
                        if (CacheList[Index].IsInsert)
                        {
                            Connection.Insert(CacheList[Index].Row);
                        }
                        else
                        {
                            Connection.Update(CacheList[Index].Row);
                        }
                    }
                });
                CacheList.Clear();
            }
        }

        // ============== class ============== //

        class CacheInfo
        {
            public object Row;
            public bool IsInsert;
        }
    }
}
