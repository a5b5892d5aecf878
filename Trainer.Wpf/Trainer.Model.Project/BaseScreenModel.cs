/*
 * Describes a screen as a form name plus a group indicator and a tree of child screens, which
 * XmlSerializer can store. Both members are created non-null by the constructor. AddScreen and
 * Remove edit only the direct children.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Trainer.GroupIndicator;

namespace Trainer.Model.Project
{
    /// <summary>
    /// XmlInclude lets the serializer read and write TopScreenModel instances where BaseScreenModel
    /// is declared, including inside NavigationalHierarchy.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(TopScreenModel))]
    public class BaseScreenModel 
    {
        public string FormName { get; set; }
        public GroupIndicatorModel GroupIndicator { get; set; }
        public List<BaseScreenModel> NavigationalHierarchy { get; set; }

        public BaseScreenModel()
        {
            GroupIndicator = new GroupIndicatorModel();
            NavigationalHierarchy = new List<BaseScreenModel>();
        }

        /// <summary>
        /// Creates an empty child, appends it to this screen's children and returns it so the
        /// caller can fill in FormName.
        /// </summary>
        public BaseScreenModel AddScreen()
        {
            BaseScreenModel screen = new BaseScreenModel();
            NavigationalHierarchy.Add(screen);
            return screen;
        }

        /// <summary>
        /// With no Equals override, List.Remove matches by reference. It removes only the first
        /// occurrence, does nothing if the screen is not a direct child, and leaves grandchildren
        /// untouched.
        /// </summary>
        public void Remove(BaseScreenModel screen)
        {
            NavigationalHierarchy.Remove(screen);
        }
    }
}
