/*
 * Declares one synchronous lookup that returns the template id as a string.
 */
using Microsoft.Extensions.Configuration;
using worker_rac.DTOs;

namespace worker_rac.Services
{
    public interface ITemplateService
    {
        string BuscarIdTemplateRac();
    }
}
