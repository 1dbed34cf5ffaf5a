/*
 * Entry that wraps a BaseTask in Data. Run, Check and GetData each forward to it, so Data must be
 * set before any of them is called. ToString prints Id, Name and Data.
 */
using System;
using Game.Task.Base;
using Helpers;

namespace DataProvider.Entries
{
    [Serializable]
    public class TaskEntry : BaseEntry
    {
        
        public BaseTask Data;

        public void Run()
        {
            Data.Run();
        }

        public bool Check()
        {
            return Data.Check();
        }

        public Helpers.Tuple<int, UnityEngine.Sprite> GetData()
        {
            return Data.GetData();
        }


        public override string ToString()
        {
            return string.Format("{0}#{1} Data: {2}", Id, Name, Data);
        }
    }
}
