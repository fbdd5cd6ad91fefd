/*
 * Holds a named, versioned recipe as an ordered list of Task objects and moves it to and from the
 * RECIPE and TASK tables through DataStore queries. Loading finds a RECIPE row by name, either a
 * given version or the newest one, then builds one Task per TASK_ID in ORDER_ID order, and each
 * Task runs its own queries. Saving inserts a new RECIPE row with the next version number, and
 * each Task saves under that id with its list index as its order. The load methods append to
 * TaskList and never clear it.
 */
using System;
using System.Collections.Generic;
using Fenmelin.Database;

namespace Fenmelin
{
    public class Recipe
    {
        private readonly DateTime _testStarted = DateTime.MaxValue;
        private readonly DateTime _testStop = DateTime.MinValue;

        private Status _status;

        public TimeSpan PausedTime = new TimeSpan(0, 0, 0);

        public TimeSpan RunTime = new TimeSpan(0, 0, 0);

        public List<Task> TaskList = new List<Task>();

        public Recipe(string name)
        {
            Name = name;
        }

        public Recipe(string name, int version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; set; }

        public int? Version { get; set; }

        public Status RecipeStatus
        {
            get { return _status; }
        }

        public DateTime TestStart
        {
            get { return _testStarted; }
        }

        public DateTime TestStop
        {
            get { return _testStop; }
        }

        public bool UsesIv { get; set; }

        public int DatabaseId { get; private set; }

        public bool IsArchived { get; set; }

        /// <summary>
        /// True when any task has StartCoolDown set. The setter discards its value, so only
        /// SetStartOfCooldownTask changes the result.
        /// </summary>
        public bool HasCooldown
        {
            get { return GetStartOfCooldownTaskIndex() > -1; }
            set { }
        }

        /// <summary>
        /// Elapsed test time minus PausedTime; while _testStop is still MinValue the current
        /// time is used.
        /// </summary>
        public TimeSpan RunDuration
        {
            get
            {
                if (_testStop == DateTime.MinValue)
                {
                    return DateTime.Now - _testStarted - PausedTime;
                }
                // Reached only once a stop time is set, so it subtracts from the stop time.
                return _testStop - _testStarted - PausedTime;
            }
        }

        #region Get/Set

        public List<Task> GetTasks()
        {
            return TaskList;
        }

        /// <summary>
        /// Linear search that returns the first task with this TaskId, or null. Unsaved tasks all
        /// have TaskId -1, so asking for -1 returns the first of them.
        /// </summary>
        public Task GetTask(int id)
        {
            foreach (Task task in TaskList)
            {
                if (task.TaskId == id)
                {
                    return task;
                }
            }
            return null;
        }
        public int WhichPositionIsTask(int taskId)
        {
            int position = 0;
            foreach (Task task in TaskList)
            {
                if (task.TaskId == taskId)
                {
                    return position;
                }
                position++;
            }
            return -1;
        }
        /// <summary>
        /// Matches on TaskId, not on the object, so two distinct tasks that share an id (e.g. both
        /// -1) both resolve to the first one's position.
        /// </summary>
        public int WhichPositionIsTask(Task theTask)
        {
            int position = 0;
            foreach (Task task in TaskList)
            {
                if (task.TaskId == theTask.TaskId)
                {
                    return position;
                }
                position++;
            }
            return -1;
        }

        #endregion

        public void AddTask(Task task)
        {
            TaskList.Add(task);
        }

        /// <summary>
        /// Task does not override Equals, so removal is by reference. List.Remove returns false
        /// without throwing when the task is absent. Any other exception is passed to
        /// FenmelinException and is not rethrown.
        /// </summary>
        public void RemoveTask(Task taskToDelete)
        {
            try
            {
                TaskList.Remove(taskToDelete);
            }
            catch (Exception ex)
            {
                new FenmelinException(ex);
            }
        }

        /// <summary>
        /// Both positions must be valid indices, or the list throws ArgumentOutOfRangeException.
        /// List positions become ORDER_ID on Save, so swapping changes the stored order.
        /// </summary>
        public void SwapTasks(int task1Position, int task2Position)
        {
            Task tempTask = TaskList[task1Position];
            TaskList[task1Position] = TaskList[task2Position];
            TaskList[task2Position] = tempTask;
        }

        public void LoadRecipe(BaseDb ds)
        {
            LoadRecipe(ds, true);
        }

        /// <summary>
        /// Selects the RECIPE row for Name: either the exact Version, or the row for which no
        /// same-named row has a higher version. If several rows match, the last one read wins. If
        /// none match, DatabaseId keeps its previous value (0 on a new Recipe) and the task query
        /// runs with that value. The latest-version query takes one parameter and the exact query
        /// takes two.
        /// </summary>
        public void LoadRecipe(BaseDb ds, bool useLatestVersion)
        {
            const string sqlRecipe = "select RECIPE_ID, RECIPE_VERSION, RECIPE_ARCHIVED from RECIPE where RECIPE_NAME = @0 and RECIPE_VERSION = @1";
            const string sqlRecipeLatest = "select RECIPE_ID, RECIPE_VERSION, RECIPE_ARCHIVED from RECIPE a where a.RECIPE_NAME = @0 and not exists(select 1 from RECIPE b where b.RECIPE_NAME = a.RECIPE_NAME and b.RECIPE_VERSION > a.RECIPE_VERSION)";

            string sqlLoadRecipe;
            if (!useLatestVersion)
            {
                sqlLoadRecipe = sqlRecipe;
            }
            else
            {
                sqlLoadRecipe = sqlRecipeLatest;
            }

            var recipeDS = new DataStore(ds, sqlLoadRecipe);
            var recipeRows = useLatestVersion ? recipeDS.Retrieve(Name) : recipeDS.Retrieve(Name, Version);
            for (int i = 0; i < recipeRows; i++)
            {
                DatabaseId = recipeDS.GetInt("RECIPE_ID", i, -1);
                Version = recipeDS.GetInt("RECIPE_VERSION", i);
                IsArchived = recipeDS.GetBoolean("RECIPE_ARCHIVED", i, false);
            }

            const string sqlTasks = "select TASK_ID from TASK where RECIPE_ID = @0 order by ORDER_ID";
            var taskDS = new DataStore(ds, sqlTasks);
            var taskRows = taskDS.Retrieve(DatabaseId);
            for (int i = 0; i < taskRows; i++)
            {
                TaskList.Add(new Task(ds, taskDS.GetInt("TASK_ID", i, -1)));
            }
        }

        /// <summary>
        /// Finds the name of the recipe that owns taskId and reloads that name's newest version.
        /// The result can be a newer version than the one the task belongs to.
        /// </summary>
        public void LoadRecipeByTaskId(BaseDb ds, int taskId)
        {
            string sql = "select a.RECIPE_NAME from RECIPE a, TASK b where a.RECIPE_ID = b.RECIPE_ID and b.TASK_ID = @0";
            var recipeDS = new DataStore(ds, sql);
            var rows = recipeDS.Retrieve(taskId);

            string recipeName = "";
            for (int i = 0; i < rows; i++)
            {
                recipeName = recipeDS.GetString("RECIPE_NAME", i);
            }
            // An empty name means no row matched, and the object is then left unchanged.
            if (recipeName == "")
            {
                return;
            }

            Name = recipeName;
            LoadRecipe(ds);
        }

        /// <summary>
        /// Loads the tasks of the highest-version RECIPE_ID for recipeName. This path sets Name but
        /// not Version, DatabaseId or IsArchived.
        /// </summary>
        public void LoadRecipe(BaseDb ds, string recipeName)
        {
            const string sqlRecipeId = "select top 1 RECIPE_ID from RECIPE where RECIPE_NAME = @0 order by RECIPE_VERSION desc";
            var recipeDS = new DataStore(ds, sqlRecipeId);
            var rows = recipeDS.Retrieve(recipeName);

            int recipeId = -1;
            for (int i = 0; i < rows; i++)
            {
                recipeId = recipeDS.GetInt("RECIPE_ID", i, 1);
            }
            if (recipeId != -1)
            {
                LoadRecipe(ds, recipeName, recipeId);
            }
        }

        public void LoadRecipe(BaseDb ds, string name, int recipeId)
        {
            const string sql = "select TASK_ID from TASK where RECIPE_ID = @0 order by ORDER_ID";
            var taskDS = new DataStore(ds, sql);
            var rows = taskDS.Retrieve(recipeId);
            for (int i = 0; i < rows; i++)
            {
                var task = new Task(ds, taskDS.GetInt("TASK_ID", i, -1));
                TaskList.Add(task);
            }

            Name = name;
        }

        /// <summary>
        /// True if any version of a recipe with this Name exists, archived or not.
        /// </summary>
        public bool DoesRecipeWithSameNameExistInDatabase(BaseDb ds)
        {
            bool returnValue = false;

            const string sql = "select 1 from RECIPE where RECIPE_NAME = @0";
            var recipeDS = new DataStore(ds, sql);
            var rows = recipeDS.Retrieve(Name);
            for (int i = 0; i < rows; i++)
            {
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns one Recipe per RECIPE row, so each version of a name appears separately. These
        /// objects carry only a name and a version, with no tasks.
        /// </summary>
        public static List<Recipe> GetRecipes(BaseDb ds)
        {
            const string sql = "select RECIPE_NAME, RECIPE_VERSION from RECIPE";
            var recipeList = new List<Recipe>();
            var recipeDS = new DataStore(ds, sql);
            var rows = recipeDS.Retrieve();
            for (int i = 0; i < rows; i++)
            {
                var recipe = new Recipe(recipeDS.GetString("RECIPE_NAME", i), recipeDS.GetInt("RECIPE_VERSION", i, -1));
                recipeList.Add(recipe);
            }
            return recipeList;
        }

        /// <summary>
        /// Each filter is a fixed fragment appended after "WHERE 1=1", so either filter can be
        /// added on its own. hideOldVersions keeps only the highest version per name. With both
        /// flags false, a name with three versions appears three times. Errors go to
        /// FenmelinException, and the list gathered up to that point is returned.
        /// </summary>
        public static List<string> GetRecipeNames(BaseDb dl, bool hideArchived, bool hideOldVersions)
        {
            var recipeNames = new List<string>();

            try
            {
                string sql = "select a.RECIPE_NAME from RECIPE a WHERE 1=1";
                sql += hideArchived ? " and a.RECIPE_ARCHIVED <> 1" : "";
                sql += hideOldVersions ? " and not exists(select 1 from RECIPE b where a.RECIPE_NAME = b.RECIPE_NAME and b.RECIPE_VERSION > a.RECIPE_VERSION) " : "";

                var recipeDS = new DataStore(dl, sql);
                int rows = recipeDS.Retrieve();

                for (int i = 0; i < rows; i++)
                {
                    recipeNames.Add(recipeDS.GetString("RECIPE_NAME", i));
                }
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }

            return recipeNames;
        }

        /// <summary>
        /// Always inserts and never updates. The version query is sorted ascending, so the last row
        /// read holds the highest version: stored versions 1 and 2 give a new version 3, and a new
        /// name gets version 1. This object's Version and DatabaseId are not updated.
        /// </summary>
        public void Save(BaseDb ds)
        {
            int version = 0;

            const string sqlRecipeVersion = "select RECIPE_VERSION from RECIPE where RECIPE_NAME = @0 order by RECIPE_VERSION";
            var recipeVersion = new DataStore(ds, sqlRecipeVersion);
            var versionRows = recipeVersion.Retrieve(Name);
            for (int i = 0; i < versionRows; i++)
            {
                version = recipeVersion.GetInt("RECIPE_VERSION", i, -1);
            }

            const string recipeSql = "insert into RECIPE(RECIPE_NAME, RECIPE_TIMESTAMP, RECIPE_VERSION, RECIPE_ARCHIVED) values (@0,@1,@2,@3)";
            // The pre-increment runs before the call, so the incremented version is inserted. The
            // returned id becomes RECIPE_ID for every task saved below.
            var recipeId = ds.InsertRecord(recipeSql, Name, DateTime.Now, ++version, false);

            int position = 0;
            foreach (Task task in TaskList)
            {
                task.Save(ds, recipeId, position++);
            }
        }

        public int GetStartOfCooldownTaskIndex()
        {
            int i = 0;
            foreach (Task task in TaskList)
            {
                if (task.StartCoolDown)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        /// <summary>
        /// Sets StartCoolDown on the task at taskPosition and clears it on all the others. Because
        /// i is pre-incremented from -1, the first task compares as 0. A position outside the list,
        /// e.g. -1, clears every flag.
        /// </summary>
        public void SetStartOfCooldownTask(int taskPosition)
        {
            int i = -1;
            foreach (Task task in TaskList)
            {
                task.StartCoolDown = (taskPosition == ++i);
            }
        }
    }
}
