using Microsoft.EntityFrameworkCore;

namespace apps.Data
{
    /// <summary>
    /// The users that InstructorOfTheYear's Export ranks, with their evaluations and scores.
    /// </summary>
    public class ApplicationDbContext : DbContext
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options) { }

        public DbSet<User> Users { get; set; }
    }

    public class User
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        // The user's role names in one text, e.g. "Instructor".
        public string Roles { get; set; }
        public List<Evaluation> Evaluations { get; set; }
    }

    public class Evaluation
    {
        public int Id { get; set; }
        public List<Score> Scores { get; set; }
    }

    public class Score
    {
        public int Id { get; set; }
        public Question Question { get; set; }
        public double? NumericValue { get; set; }
    }

    public class Question
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
