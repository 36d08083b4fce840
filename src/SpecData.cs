/*
 * Holds the three groups of table-derived spec data and builds each one on request.
 * ParseOptionSpecData must run before ParseData, because furniture parsing reads max_episode from
 * the option spec through DataManager. Each getter returns null until its parse has run.
 */
using UnityEngine;

namespace DorteRia
{
    public class SpecData
    {
        OptionSpecData _optionSpecData;
        ScriptSpecData _scriptSpecData;
        FurnitureSpecData _furnitureSpecData;

        public SpecData()
        {

        }

        /// <summary>
        /// Scripts are parsed before furniture. Both parsers go through DataManager.Instance, so
        /// that singleton must already hold this object and the parsed user data.
        /// </summary>
        public void ParseData()
        {
            ParseScriptSpecData();
            ParseFurnitureSpecData();
        }

        private void ParseFurnitureSpecData()
        {
            this._furnitureSpecData = new FurnitureSpecData();
            this._furnitureSpecData.ParseData();
        }

        public FurnitureSpecData furnitureSpecData
        {
            get
            {
                return this._furnitureSpecData;
            }
        }

        private void ParseScriptSpecData()
        {
            this._scriptSpecData = new ScriptSpecData();
            this._scriptSpecData.ParseData();
        }

        public ScriptSpecData scriptSpecData
        {
            get
            {
                return this._scriptSpecData;
            }
        }

        public void ParseOptionSpecData()
        {
            this._optionSpecData = new OptionSpecData();
            this._optionSpecData.ParseData();
        }

        public OptionSpecData optionSpecData
        {
            get
            {
                return this._optionSpecData;
            }
        }
    }
}
