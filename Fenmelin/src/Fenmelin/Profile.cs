using Fenmelin.Database;

namespace Fenmelin
{
    /// <summary>
    /// A named setting attached to a recipe task. Each kind saves a PROFILE row linked to the task
    /// through InsertProfile, then its own rows keyed by that profile id.
    /// </summary>
    public abstract class Profile
    {
        public string Name { get; set; }

        public abstract void Save(BaseDb ds, int taskId, int recipeId);

        /// <summary>
        /// Adds a PROFILE row of the SETUP_PROFILE_TYPE named typeName, links it to the task and
        /// returns its id. The recipe is reached through TASK, so recipeId is not stored here.
        /// </summary>
        public int InsertProfile(BaseDb ds, string name, string typeName, int taskId, int recipeId)
        {
            int profileId = ds.InsertRecord(@"insert into PROFILE(PROFILE_NAME, PROFILE_TYPE_ID)
                                select @0, PROFILE_TYPE_ID from SETUP_PROFILE_TYPE where PROFILE_TYPE_NAME = @1", name, typeName);
            ds.Execute("insert into TASK_PROFILE(TASK_ID, PROFILE_ID) values(@0, @1)", taskId, profileId);
            return profileId;
        }
    }
}
