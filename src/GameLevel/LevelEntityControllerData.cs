/*
 * Carries the type string for a level entity controller, defaulting to empty rather than null.
 */
using System;
using Microsoft.Xna.Framework.Content;

namespace GameLevel
{
    public class LevelEntityControllerData
    {
        string m_strType = "";

        public string Type
        {
            get { return m_strType; }
            set { m_strType = value; }
        }
    }
}
