/*
 * Wraps one ranking entry from the server's JSON and exposes its fields as typed properties.
 */
using LitJson;

 public class DevilTrialsRankUser
    {
        /// <summary>
        /// Nothing is copied out. Each getter reads this object on every access, and the numeric
        /// ones parse its text, so a malformed value only surfaces when that property is read.
        /// </summary>
        private JsonData m_pobjData;

        public DevilTrialsRankUser(JsonData data)
        {
            m_pobjData = data;
        }

        public string UID
        {
            get { return m_pobjData["Uid"].ToString(); }
        }

        public string Name
        {
            get { return m_pobjData["NickName"].ToString(); }
        }

        public int Level
        {
            get { return int.Parse(m_pobjData["Level"].ToString()); }
        }

        public int Rank
        {
            get { return int.Parse(m_pobjData["Rank"].ToString()); }
        }

        public string Sex
        {
            get { return m_pobjData["Sex"].ToString(); }
        }

        public string Avatar
        {
            get { return m_pobjData["Avatar"].ToString(); }
        }

        public int HP
        {
            get { return int.Parse(m_pobjData["HP"].ToString()); }
        }

        public int Layer
        {
            get { return int.Parse(m_pobjData["Layer"].ToString()); }
        }
    }
