namespace GalraNo.Contract.Api.ClinicalTasking
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraNo.Contract.ClinicalTasking;
    using GalraNo.iFX.Contract;

    /// <summary>
    /// Represents the service providing task management interactions for the ClinicalTasking component.
    /// </summary>
    [ServiceContract(Namespace = "http://tasking.example")]
    public interface IClinicalTaskingManager : IService
    {
        /// <summary>
        /// Gets Configuration Settings
        /// </summary>
        [OperationContract]
        ClinicalTaskingSettings GetSettings();

        /// <summary>
        /// Get a list of tasks to display in the view.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="showCompleted">The show completed.</param>
        /// <returns>List of to-do tasks.</returns>
        [OperationContract]
        IEnumerable<ToDoTask> GetAllTasks(DateTime startDate, DateTime endDate, bool showCompleted);

        /// <summary>
        /// Get tasks by tab
        /// </summary>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <param name="showCompleted">Show completed tasks</param>
        /// <param name="selectedTab">Selected tab</param>
        /// <returns>List of tasks</returns>
        [OperationContract]
        IEnumerable<ToDoTask> GetTasksByTab(DateTime startDate, DateTime endDate, bool showCompleted, Guid selectedTab);

        /// <summary>
        /// Get a list of task to display in ArrivalColumn. 
        /// </summary>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <param name="limitTasks">limit tasks</param>
        /// <returns>List of tasks</returns>
        [OperationContract]
        IEnumerable<ToDoTask> GetLimitedTasksByTab(DateTime startDate, DateTime endDate, int limitTasks);

        /// <summary>
        ///  Add a new Task
        /// </summary>
        /// <param name="task">Clinical task</param>
        /// <returns>Clinical task</returns>
         [OperationContract]
        ClinicalTask Add(Contract.ClinicalTasking.ClinicalTask task);

        /// <summary>
        /// Update a Task details
        /// </summary>
        /// <param name="task">Clinical task</param>
        [OperationContract]
        void Update(Contract.ClinicalTasking.ClinicalTask task);

        /// <summary>
        /// User will accept the task
        /// </summary>
        /// <param name="taskId">Task ID</param>
        [OperationContract]
        void Accept(Guid taskId);

        /// <summary>
        /// User will reject the task
        /// </summary>
        /// <param name="taskId">Task ID</param>
        [OperationContract]
        void Reject(Guid taskId);

        /// <summary>
        /// User will complete the task
        /// </summary>
        /// <param name="taskId">Task ID</param>
        [OperationContract]
        void Complete(Guid taskId);

        /// <summary>
        /// Get Task Categories 
        /// </summary>
        /// <returns>List</returns>
        [OperationContract]
        IEnumerable<TaskCategory> GetCategoriesMaster();

        /// <summary>
        /// Get Task Details
        /// </summary>
        /// <param name="taskId">Task ID</param>
        /// <returns>Task</returns>
        [OperationContract]
        Contract.ClinicalTasking.ClinicalTask GetDetails(Guid taskId);

        /// <summary>
        /// Get user details
        /// </summary>
        /// <param name="search">search string</param>
        /// <returns>user list</returns>
        [OperationContract]
        IEnumerable<SimpleUser> SearchUsers(string search);

        /// <summary>
        /// Assign user
        /// </summary>
        /// <param name="taskDetail">Task detail</param>
        [OperationContract]
        void ReAssignTaskDetail(Contract.ClinicalTasking.ClinicalTask taskDetail);

        /// <summary>
        /// Get Workgroups
        /// </summary>
        /// <returns>Workgroup List</returns>
        [OperationContract]
        IEnumerable<TaskWorkgroup> GetWorkgroups();
    }
}
