using System.Collections.Generic;
using Fenmelin.Database;

namespace Fenmelin
{
    /// <summary>
    /// A lamp intensity profile chosen by name. Its levels are kept in the PLC under that name
    /// (see RecipeDownloadForm), so the database holds only the name.
    /// </summary>
    public class LightingProfile : Profile
    {
        private const string ProfileTypeName = "Lighting Profile";

        public LightingProfile(string name)
        {
            Name = name;
        }

        public void loadProfile(BaseDb ds, string name)
        {
            Name = name;
        }

        public override void Save(BaseDb ds, int taskId, int recipeId)
        {
            InsertProfile(ds, Name, ProfileTypeName, taskId, recipeId);
        }

        /// <summary>
        /// Every lighting profile name in PROFILE once, keyed by its lowest PROFILE_ID.
        /// </summary>
        public static Dictionary<int, string> allProfilesInDatabase(BaseDb ds)
        {
            var profiles = new Dictionary<int, string>();
            var profilesDs = new DataStore(ds, @"select min(a.PROFILE_ID) as PROFILE_ID, a.PROFILE_NAME
                                from PROFILE a, SETUP_PROFILE_TYPE b
                                where a.PROFILE_TYPE_ID = b.PROFILE_TYPE_ID and b.PROFILE_TYPE_NAME = @0
                                group by a.PROFILE_NAME order by a.PROFILE_NAME");
            int rows = profilesDs.Retrieve(ProfileTypeName);
            for (int i = 0; i < rows; i++)
            {
                profiles.Add(profilesDs.GetInt("PROFILE_ID", i).Value, profilesDs.GetString("PROFILE_NAME", i));
            }
            return profiles;
        }
    }
}
