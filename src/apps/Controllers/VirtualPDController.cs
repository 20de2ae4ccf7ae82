/*
 * Offers create, read, update and delete HTTP endpoints for VirtualPD records under api/VirtualPD,
 * all working through the injected iMISConnectionContext. Each action returns either the data or a
 * JSON object with a message, and unexpected exceptions become a 500 response carrying the
 * exception message. An update attaches the client's object directly, and when saving raises a
 * concurrency error the private existence check decides between 404 and 500.
 */
using apps.Context;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace apps.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class VirtualPDController : ControllerBase
    {
        private readonly iMISConnectionContext _context;

        public VirtualPDController(iMISConnectionContext context)
        {
            _context = context;
        }

        // GET: api/VirtualPD
        [HttpGet]
        public async Task<ActionResult<IEnumerable<Models.VirtualPD>>> GetVirtualPD()
        {
            try
            {
                // Loads every row with no paging or filter, so the response grows with the table.
                var result = await _context.VirtualPD.ToListAsync();
                return Ok(result);
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = "An error occurred while retrieving data.", error = ex.Message });
            }
        }

        // GET: api/VirtualPD/5
        [HttpGet("{id}")]
        public async Task<ActionResult<Models.VirtualPD>> GetVirtualPD(int id)
        {
            try
            {
                // FindAsync looks up by primary key and checks entities this context already
                // tracks before querying the database.
                var result = await _context.VirtualPD.FindAsync(id);
                if (result == null)
                {
                    return NotFound(new { message = "Record not found" });
                }
                return Ok(result);
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = "An error occurred while retrieving the record.", error = ex.Message });
            }
        }

        // POST: api/VirtualPD
        [HttpPost]
        public async Task<ActionResult> CreateVirtualPD([FromBody] Models.VirtualPD virtualPD)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            try
            {
                // The response carries only a message, not the created record or its key.
                _context.VirtualPD.Add(virtualPD);
                await _context.SaveChangesAsync();
                return Ok(new { message = "Your record has been created" });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = "An error occurred while creating the record.", error = ex.Message });
            }
        }

        // PUT: api/VirtualPD/5
        [HttpPut("{id}")]
        public async Task<IActionResult> EditVirtualPD(int id, [FromBody] Models.VirtualPD virtualPD)
        {
            // The route id must equal the body's Id; for example, PUT api/VirtualPD/5 with Id 7
            // gets 400 before any database work.
            if (id != virtualPD.Id)
            {
                return BadRequest(new { message = "ID mismatch" });
            }

            if (!ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // Marking the entry Modified attaches it without loading the stored row, so every
            // column is written from the body, including fields the client left out.
            _context.Entry(virtualPD).State = EntityState.Modified;

            try
            {
                await _context.SaveChangesAsync();
                return Ok(new { message = "Your record has been updated" });
            }
            catch (DbUpdateConcurrencyException ex)
            {
                // If no row matched, the update touched zero rows and EF Core raised this
                // exception; the existence check turns that case into 404, and a real conflict
                // into 500.
                if (!VirtualPDExists(id))
                {
                    return NotFound(new { message = "Record not found" });
                }
                else
                {
                    return StatusCode(500, new { message = "A concurrency error occurred while updating the record.", error = ex.Message });
                }
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = "An error occurred while updating the record.", error = ex.Message });
            }
        }

        // DELETE: api/VirtualPD/5
        [HttpDelete("{id}")]
        public async Task<IActionResult> DeleteVirtualPD(int id)
        {
            try
            {
                var item = await _context.VirtualPD.FindAsync(id);
                if (item == null)
                {
                    return NotFound(new { message = "Record not found" });
                }

                // Remove only marks the entity; the delete is sent by the following
                // SaveChangesAsync.
                _context.VirtualPD.Remove(item);
                await _context.SaveChangesAsync();
                return Ok(new { message = "Your record has been deleted" });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = "An error occurred while deleting the record.", error = ex.Message });
            }
        }

        private bool VirtualPDExists(int id)
        {
            try
            {
                return _context.VirtualPD.Any(e => e.Id == id);
            }
            catch (Exception)
            {
                // Any query failure counts as not existing, so a failed check after a concurrency
                // error yields 404 rather than 500.
                return false;
            }
        }
    }
}
