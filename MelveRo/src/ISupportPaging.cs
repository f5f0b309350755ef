/// <summary>
/// Paging contract: page size, current page, total pages and asynchronous page navigation.
/// </summary>
public interface ISupportPaging
{
    
    int PageSize { get; set; }
    
    int PageNumber { get; set; }
    
    decimal TotalPages { get; set; }
    

    Task GotoPageAsync(int newPageNumber);
}
