public class DaltaRiaApiBugReportResponse
{
    public bool success;
}
