/*
 * Base and leaf data classes for tree items: BaseData gives every instance a title, an export flag
 * and a generated TopicId, and each subclass reports a fixed TreeItemTypes value through ItemType.
 */
using lannevik.Structure;
using lannevik.StringExtensions;
using System;

namespace Documenter.Structure
{
    public class BaseData
    {
        /// <summary>
        /// Only fills an empty id, so calling it again keeps an existing TopicId.
        /// </summary>
        public void FixTopicId()
        {
            if (TopicId.IsEmpty())
            {
                TopicId = CreateTopicId();
            }
        }

        public String TopicId;
        public String Title = "";
        public Boolean Export = true;

        public BaseData ()
        {
            // Field initializers run before this body, so TopicId is still null here and a new id
            // is always created.
            FixTopicId();
        }

        public static String CreateTopicId()
        {
            // The id is the hash text of the next value from UidGenerator.
            return (String)lannevik.Crypt.Hashes.GetHashText(lannevik.Basic.UidGenerator.Next);
        }
    }

    public class ArticleData : BaseData
    {
        public String Text;

        public TreeItemTypes ItemType
        {
            get
            {
                return TreeItemTypes.Article;
            }
        }

        public ArticleData()
        {
            Text = null;
        }
    }

    public class ChapterData : BaseData
    {
        public TreeItemTypes ItemType
        {
            get
            {
                return TreeItemTypes.Chapter;
            }
        }
    }

    public class FigureData : BaseData
    {
        public ScaledImage ScaledImage;

        public TreeItemTypes ItemType
        {
            get
            {
                return TreeItemTypes.Figure;
            }
        }
    }
}
