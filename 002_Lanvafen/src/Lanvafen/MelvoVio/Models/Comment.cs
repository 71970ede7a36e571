/*
 * One comment with its author's name and avatar, its text, and a time kept as a string rather than
 * a parsed date.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 评论
    /// </summary>
    public class Comment
    {
        #region 属性

        int id;
        string name;
        string avatar;
        string content;
        /// <summary>
        /// The reply id is an int, so it reads zero until set, never null.
        /// </summary>
        int replyid;
        string time;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Avatar { get { return avatar; } set { avatar = value; } }
        public string Content { get { return content; } set { content = value; } }
        public int ReplyId { get { return replyid; } set { replyid = value; } }
        public string Time { get { return time; } set { time = value; } }
        #endregion
    }
}
