namespace midaRex.Pos.Synchronization.FileUpload
{
    /// <summary> Результат выполнения загрузки файлов(и) на сервер </summary>
    public class FilesUploadResult
    {
        /// <summary>
        /// Both arrays are kept exactly as passed; null stays null and nothing is copied.
        /// </summary>
        public FilesUploadResult(string[] paths, string[] errors)
        {
            Paths = paths;
            Errors = errors;
        }

        public string[] Paths { get; }
        public string[] Errors { get; }
    }
}
